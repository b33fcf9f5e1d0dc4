using System;

namespace AmazonSigninTest
{
	public partial class OpenListing
	{
		/// <summary>
		/// Resets every field; EnumeratedCondition goes back to NotSet and SetSuccessfully to
		/// false.
		/// </summary>
		public void Clear()
		{
			Misc = "";
			TagID = "";
			MerchantSKU = "";
			ProductID = "";
			CurrentPrice = 0;
			CurrentQuantity = 0;
			ListingID = "";
			ProductName = "";
			DateSubmitted = DateTime.MinValue;
			Condition = "";
			EnumeratedCondition = ItemCondition.NotSet;
			SetSuccessfully = false;
		}
	}
}
