using System;
using AmazonSigninTest;
using Xunit;

public class ParserTests
{
	/// <summary>
	/// One row like the store's table: SKU "BK-"+tag, date, listing ID "1201X"+tag, quantity, then
	/// the a., t., cp. and p. inputs named after the tag.
	/// </summary>
	public static string Row(string tag, string asin, string title, string condition, string price, string quantity)
	{
		return "<tr><td>BK-" + tag + "</td><td>2026-12-01</td><td>1201X" + tag + "</td><td>" + quantity + "</td>\n"
			+ "<td>" + asin + " <input type=\"hidden\" name=\"a." + tag + "\" value=\"" + asin + "\"> " + title
			+ " <input type=\"hidden\" name=\"t." + tag + "\" value=\"" + title + "\"></td>\n<td>" + condition + "</td>\n"
			+ "<td>$" + price + " <input type=\"hidden\" name=\"cp." + tag + "\" value=\"" + price + "\"> "
			+ "<input type=\"text\" name=\"p." + tag + "\" value=\"" + price + "\"></td>\n<td><a href=\"/open-listings\">Edit</a></td></tr>\n";
	}

	[Fact]
	public void ParseOpenListingsPageGivesOneListingARowAndNoneForTheHeader()
	{
		string page = "<body><form name=\"openListings\" method=\"post\" action=\"http://127.0.0.1/open-listings\">\n"
			+ "<table><tr><th>SKU</th><th>Date</th><th>Listing ID</th><th>Quantity</th><th>Product</th><th>Condition</th><th>Price</th><th></th></tr>\n"
			+ Row("Y0001", "0596004478", "Programming C# &amp; .NET", "Used - Like New", "24.95", "1")
			+ Row("Y0002", "0596004478", "Programming C#", "New", "39.99", "2")
			+ Row("Y0003", "0131103628", "The C Programming Language", "Collectible - Good", "80.00", "1")
			+ Row("Y0004", "0201633612", "Design Patterns", "Used - Good", "42.00", "one")
			+ "</table><input type=\"submit\" name=\"saveChanges\" value=\"Save changes\"></form></body>";

		OpenListing[] listings = new Parser().ParseOpenListingsPage(page);

		// The header row has th cells and gives no listing.
		Assert.Equal(4, listings.Length);
		OpenListing first = listings[0];
		Assert.Equal("Y0001", first.TagID);
		Assert.Equal("0596004478", first.ProductID);
		// The &amp; in the page comes back decoded.
		Assert.Equal("Programming C# & .NET", first.ProductName);
		Assert.Equal(24.95m, first.CurrentPrice);
		Assert.Equal("BK-Y0001", first.MerchantSKU);
		Assert.Equal(new DateTime(2026, 12, 1), first.DateSubmitted);
		Assert.Equal("1201XY0001", first.ListingID);
		Assert.Equal(1, first.CurrentQuantity);
		Assert.Equal("Used - Like New", first.Condition);
		Assert.Equal(ItemCondition.Used_Like_New, first.EnumeratedCondition);
		Assert.True(first.SetSuccessfully);
		Assert.Equal(ItemCondition.New, listings[1].EnumeratedCondition);
		Assert.Equal(ItemCondition.Collectible_Good, listings[2].EnumeratedCondition);
		// The quantity "one" doesn't parse: the listing is still returned, with SetSuccessfully
		// false.
		Assert.False(listings[3].SetSuccessfully);
	}

	[Fact]
	public void SetConditionKnowsAmazonsConditionTextsOnly()
	{
		OpenListing listing = new OpenListing();
		// Only the exact condition texts are known; a failed match leaves NotSet.
		Assert.False(listing.SetCondition("Like new"));
		Assert.Equal(ItemCondition.NotSet, listing.EnumeratedCondition);
		Assert.True(listing.SetCondition("Used - Acceptable"));
		Assert.Equal(ItemCondition.Used_Acceptable, listing.EnumeratedCondition);
		Assert.True(listing.SetCondition("Collectible - Very Good"));
		Assert.Equal(ItemCondition.Collectible_Very_Good, listing.EnumeratedCondition);
		Assert.True(listing.SetCondition("Refurbished"));
		Assert.Equal(ItemCondition.Refurbished, listing.EnumeratedCondition);
	}

	[Fact]
	public void BasicDataComparesBySortByAndRefusesOtherTypes()
	{
		BasicData a = new BasicData();
		a.Title = "B";
		a.Price = 1;
		a.ProductID = "2";
		BasicData b = new BasicData();
		b.Title = "A";
		b.Price = 2;
		b.ProductID = "1";

		// Default order is by Title, "B" after "A"; by Price 1 comes before 2; by ProductID "2"
		// after "1".
		Assert.True(a.CompareTo(b) > 0);
		a.m_SortBy = SortBy.Price;
		Assert.True(a.CompareTo(b) < 0);
		a.m_SortBy = SortBy.ProductID;
		Assert.True(a.CompareTo(b) > 0);
		Assert.Throws<InvalidCastException>(() => a.CompareTo("A"));
	}
}
