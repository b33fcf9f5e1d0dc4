/*
 * Computes a listing's new price from competitors' offers. The product's condition picks which
 * price lists count, and each list yields the price of its first seller that is not the store. The
 * smallest positive of these is reduced by PriceCut, a fallback covers the case with no
 * competitor, and the floor is applied last. Throughout, -1 marks "no price".
 */
using System;
using System.Collections.Specialized;
using System.Collections;


namespace AmazonSigninTest
{


	public class PriceAdjuster
	{
		public PriceAdjuster()
		{
		}

		/// <summary>
		/// Used listings compare against the used, new and collectable lists; new listings only
		/// against new; collectable listings only against collectable. Example: competitor 10.00,
		/// cut 0.25 and floor 5.00 give 9.75; with no competitor and a fallback of 4.00, the floor
		/// lifts the result to 5.00. A condition matching none of the three uses the fallback.
		/// </summary>
		public decimal GetAdjustedPrice(string StoreID , 
								decimal LowestAllowedPrice ,
								decimal PriceCut ,
								decimal SetPriceIfonlyOneItemIsAvailable , 
								AmazonProduct CurrentAmazonProduct)
		{
			decimal LowestPriceThatDoesNotIncludeOurStore = -1;
			decimal NewPrice = -1;

			if (CurrentAmazonProduct.Condition == AmazonProduct.ConditionUsed)
			{
				LowestPriceThatDoesNotIncludeOurStore = GetLowestRealPrice(StoreID , CurrentAmazonProduct ,true , true , true);
			}
			else if (CurrentAmazonProduct.Condition == AmazonProduct.ConditionNew)
			{
				LowestPriceThatDoesNotIncludeOurStore = GetLowestRealPrice(StoreID , CurrentAmazonProduct ,false , true , false);
			}
			else if (CurrentAmazonProduct.Condition == AmazonProduct.ConditionCollectable)
			{
				LowestPriceThatDoesNotIncludeOurStore = GetLowestRealPrice(StoreID , CurrentAmazonProduct ,false , false , true);
			}

			if (LowestPriceThatDoesNotIncludeOurStore > 0)
			{
				NewPrice = LowestPriceThatDoesNotIncludeOurStore - PriceCut ;
			}
			else
			{
				NewPrice = SetPriceIfonlyOneItemIsAvailable ;
			}
			if (NewPrice < LowestAllowedPrice)
			{
				NewPrice = LowestAllowedPrice ;
			}
			return NewPrice;
		}

		/// <summary>
		/// A list whose flag is false stays at -1, so LowestOfThreePrices ignores it.
		/// </summary>
		public decimal GetLowestRealPrice(string StoreID , AmazonProduct CurrentAmazonProduct,bool IncludeUsed, bool IncludeNew , bool IncludeCollectable)
		{
			decimal LowestPriceU = -1;
			decimal LowestPriceN = -1;
			decimal LowestPriceC = -1;
			if (IncludeUsed)
			{
				LowestPriceU = GetLowestPriceThatDoesNotContainSellerID(StoreID.Trim() , CurrentAmazonProduct.UsedPrices );
			}
			
			if (IncludeNew)
			{
				LowestPriceN = GetLowestPriceThatDoesNotContainSellerID(StoreID.Trim() , CurrentAmazonProduct.NewPrices );
			}
			if (IncludeCollectable)
			{
				LowestPriceC = GetLowestPriceThatDoesNotContainSellerID(StoreID.Trim() , CurrentAmazonProduct.CollectablePrices );
			}

			return LowestOfThreePrices(LowestPriceU	, LowestPriceN , LowestPriceC );
		}

		/// <summary>
		/// Keeps only values above zero and returns the smallest, e.g. (-1, 12.50, 9.99) gives
		/// 9.99; if none is positive it returns -1.
		/// </summary>
		public decimal LowestOfThreePrices(decimal A , decimal B , decimal C)
		{
			ArrayList xa = new ArrayList();
			if (A > 0)
			{
				xa.Add (A);
			}
			if (B > 0)
			{
				xa.Add (B);
			}
			if (C > 0)
			{
				xa.Add (C);
			}
			if (xa.Count < 1)

			{
				return -1;
			}
			xa.Sort();
			return (decimal)xa[0];

		}

		/// <summary>
		/// Returns -1 when the price data did not load. Seller IDs and LowestPrices are read at the
		/// same index; entries whose trimmed ID equals the store's are skipped, and the first other
		/// entry's price is returned, e.g. IDs [store, A, B] with prices [7, 8, 9] give 8.
		/// </summary>
		public decimal GetLowestPriceThatDoesNotContainSellerID(string StoreID , AmazonProduct.PriceData CurrentPriceData)
		{
			if (CurrentPriceData.IsSetSuccessfully == false)
			{
				return -1;
			}

			StringCollection ExcludedBaseSellerIDs = new StringCollection();
			StringCollection ExcludedBaseSellerPrices = new StringCollection();

			for (int cv = 0 ; cv < CurrentPriceData.BaseSellerIDInfoArray.Length ; cv++)
			{
				string CurrentSellerIDBase = CurrentPriceData.BaseSellerIDInfoArray[cv].Trim();
				if (CurrentSellerIDBase != StoreID.Trim())
				{
					ExcludedBaseSellerIDs.Add(CurrentSellerIDBase);
					string PriceString = CurrentPriceData.LowestPrices[cv].ToString();
					ExcludedBaseSellerPrices.Add(PriceString);
				}

			}

			if (ExcludedBaseSellerPrices.Count > 0)
			{
				return Convert.ToDecimal(ExcludedBaseSellerPrices[0]);
			}
			else
			{
				return -1;
			}

		}

	}
}
