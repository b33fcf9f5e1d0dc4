/*
 * Enumerations shared across the namespace: action states for signing in, updating prices and
 * moving pages, the BasicData sort keys, and item conditions, with NotSet for an unrecognized
 * condition.
 */
namespace AmazonSigninTest
{
	public enum ActionState
	{
		TrySigninThenUpdatePrices,
		TrySignInThenGoToNextPage,
		UpdatePricesOnPage,
		GoToNextPage			
	}
	public  enum SortBy
	{
		Title ,
		Price ,
		ProductID
	}
	public enum ItemCondition
	{
		Used_Like_New ,
		Used_Very_Good ,
		Used_Good ,
		Used_Acceptable ,
		Collectible_Like_New ,
		Collectible_Very_Good ,
		Collectible_Good ,
		Collectible_Acceptable ,
		Not_used,
		Refurbished,
		New,
		NotSet

	}

}
