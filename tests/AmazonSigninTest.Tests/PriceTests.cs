using AmazonSigninTest;
using Xunit;

public class PriceTests
{
	// offers as seller, price pairs, cheapest first, as PriceData.LookUp reads them from a page
	static AmazonProduct.PriceData Offers(params object[] sellersAndPrices)
	{
		AmazonProduct.PriceData data = new AmazonProduct.PriceData();
		int count = sellersAndPrices.Length / 2;
		data.BaseSellerIDInfoArray = new string[count];
		data.LowestPrices = new decimal[count];
		for (int i = 0; i < count; i++)
		{
			data.BaseSellerIDInfoArray[i] = (string)sellersAndPrices[2 * i];
			data.LowestPrices[i] = (decimal)sellersAndPrices[2 * i + 1];
		}
		// With no offers IsSetSuccessfully is false and both prices are -1.
		data.IsSetSuccessfully = count > 0;
		data.LowestPrice = count > 0 ? data.LowestPrices[0] : -1;
		data.NextLowestPrice = count > 1 ? data.LowestPrices[1] : -1;
		return data;
	}

	static AmazonProduct Product(int condition, decimal currentPrice, AmazonProduct.PriceData used, AmazonProduct.PriceData fresh, AmazonProduct.PriceData collectable)
	{
		AmazonProduct product = new AmazonProduct();
		product.Condition = condition;
		product.CurrentPrice = currentPrice;
		product.UsedPrices = used;
		product.NewPrices = fresh;
		product.CollectablePrices = collectable;
		return product;
	}

	static decimal GetAdjustedPrice(AmazonProduct product)
	{
		return new PriceAdjuster().GetAdjustedPrice("STORE", 5m, 0.01m, 49.95m, product);
	}

	[Fact]
	public void GetAdjustedPriceCutsTheLowestOtherSellersPriceOfTheConditionsThatCount()
	{
		AmazonProduct.PriceData used = Offers("STORE", 10m, "A", 12m);
		AmazonProduct.PriceData fresh = Offers("C", 20m);
		AmazonProduct.PriceData collectable = Offers("D", 30m);

		// Used at 10: STORE's own offer is skipped, A's 12 less 0.01 gives 11.99. New and
		// collectable weigh only their own offers, 20 and 30, though used is cheaper.
		Assert.Equal(11.99m, GetAdjustedPrice(Product(AmazonProduct.ConditionUsed, 10m, used, fresh, collectable)));
		Assert.Equal(19.99m, GetAdjustedPrice(Product(AmazonProduct.ConditionNew, 25m, used, fresh, collectable)));
		Assert.Equal(29.99m, GetAdjustedPrice(Product(AmazonProduct.ConditionCollectable, 35m, used, fresh, collectable)));
	}

	[Fact]
	public void GetAdjustedPriceKeepsToTheLowestAllowedPriceAndSetsThePriceWhereNobodyElseSells()
	{
		AmazonProduct.PriceData none = Offers();
		// 4 less 0.01 is 3.99, under the lowest price, so 5.
		Assert.Equal(5m, GetAdjustedPrice(Product(AmazonProduct.ConditionUsed, 6m, Offers("A", 4m), none, none)));
		// Only the store's own offer: the one-item price 49.95. A NotSet condition gets it too.
		Assert.Equal(49.95m, GetAdjustedPrice(Product(AmazonProduct.ConditionUsed, 10m, Offers("STORE", 10m), none, none)));
		Assert.Equal(49.95m, GetAdjustedPrice(Product(AmazonProduct.ConditionNotSet, 10m, Offers("A", 12m), none, none)));
	}

	[Fact]
	public void GetRecomendedPriceUndercutsRaisesOrKeepsThePrice()
	{
		AmazonProduct.PriceData none = Offers();
		// 20 less 0.01 gives 19.99.
		Assert.Equal(19.99m, Product(AmazonProduct.ConditionNew, 25m, none, Offers("A", 20m, "B", 30m), none).GetRecomendedPrice(5m, 0.01m, false));
		AmazonProduct.PriceData raised = Offers("A", 20m, "B", 30m);
		// Already at the lowest 20, so raised to the next lowest 30 less 0.01; the offer data
		// keeps LowestPrice 20.
		Assert.Equal(29.99m, Product(AmazonProduct.ConditionNew, 20m, none, raised, none).GetRecomendedPrice(5m, 0.01m, false));
		Assert.Equal(20m, raised.LowestPrice);
		// no next lowest price to raise to: the price stays
		Assert.Equal(20m, Product(AmazonProduct.ConditionNew, 20m, none, Offers("A", 20m), none).GetRecomendedPrice(5m, 0.01m, false));
		// A used item is also weighed against new offers: 15 less 0.01 gives 14.99.
		Assert.Equal(14.99m, Product(AmazonProduct.ConditionUsed, 25m, Offers("A", 18m), Offers("B", 15m), none).GetRecomendedPrice(5m, 0.01m, false));
		// 3.99 is lifted to the lowest price 5; with no offers at all 25 stays.
		Assert.Equal(5m, Product(AmazonProduct.ConditionCollectable, 25m, none, none, Offers("A", 4m)).GetRecomendedPrice(5m, 0.01m, false));
		Assert.Equal(25m, Product(AmazonProduct.ConditionCollectable, 25m, none, none, none).GetRecomendedPrice(5m, 0.01m, false));
	}

	[Fact]
	public void SetCondtionReadsTheConditionAfterTheProductOnThePage()
	{
		// Tab-separated like body.innerText; the condition is read after "ProductID Title ".
		string page = "BK-1\t0596004478 Programming C# \tUsed - Like New\t$24.95\tEdit\r\n"
			+ "BK-2\t0131103628 The C Programming Language \tCollectible - Like New\t$80.00\tEdit\r\n"
			+ "BK-3\t0201633612 Design Patterns \tNew\t$40.00\tEdit\r\n";
		string[,] expected = { { "0596004478", "Programming C#" }, { "0131103628", "The C Programming Language" }, { "0201633612", "Design Patterns" } };
		int[] conditions = { AmazonProduct.ConditionUsed, AmazonProduct.ConditionCollectable, AmazonProduct.ConditionNew };
		for (int i = 0; i < conditions.Length; i++)
		{
			AmazonProduct product = new AmazonProduct();
			product.ProductID = expected[i, 0];
			product.Title = expected[i, 1];
			Assert.True(product.SetCondtion(page));
			Assert.Equal(conditions[i], product.Condition);
		}
		AmazonProduct missing = new AmazonProduct();
		missing.ProductID = "0672325764";
		// An ID that isn't on the page gives false and leaves ConditionNotSet.
		Assert.False(missing.SetCondtion(page));
		Assert.Equal(AmazonProduct.ConditionNotSet, missing.Condition);
	}
}
