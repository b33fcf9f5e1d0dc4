using System;
using System.Threading;
using System.Windows.Forms;
using AmazonSigninTest;
using mshtml;
using Xunit;

// the jobs that reach amazon.com and the store's page, through the stand-in server and its default data
public class ServerTests
{
	// GetAdjustedPrice with store A2OURSTORE, lowest price 5.00, cut 0.01 and 49.95 where nobody else sells
	const string Adjusted = "19.98 34.99 94.99 49.95 5.00";

	/// <summary>
	/// Prices in row order, two decimals, joined by spaces as in Adjusted.
	/// </summary>
	static string PricesOnPage(IHTMLDocument2 document)
	{
		OpenListing[] listings = new Parser().ParseOpenListingsPage(document.body.outerHTML);
		return string.Join(" ", Array.ConvertAll(listings, listing => listing.CurrentPrice.ToString("F2")));
	}

	[Fact]
	public void AdustPricesSavesTheAdjustedPricesOnThePage()
	{
		using (AmazonServer server = new AmazonServer())
		{
			HTMLDocumentClass document = server.OpenListings();
			ProgressBar progress = new ProgressBar();
			AmazonDriver driver = new AmazonDriver();
			driver.Initialize("", "A2OURSTORE", 49.95m, 5m, 0.01m, document, progress);

			// Called on the test thread, so the run is over when it returns.
			driver.AdustPrices();

			Assert.Equal(Adjusted, PricesOnPage(document));
			// Five listings, one progress step each.
			Assert.Equal(5, progress.Value);
			Assert.True(driver.finished);
			Assert.Contains("saved Y0001 BK-1 Programming C#: $19.98", server.Output);
			// Fetching the page again shows the stub kept the saved prices.
			Assert.Equal(Adjusted, PricesOnPage(server.OpenListings()));
		}
	}

	[Fact]
	public void AdjustPricesFromProductGroupSavesTheLookedUpProducts()
	{
		using (AmazonServer server = new AmazonServer())
		{
			AmazonDriver driver = new AmazonDriver();
			driver.Initialize("", "A2OURSTORE", 49.95m, 5m, 0.01m, server.OpenListings(), new ProgressBar());

			driver.PrepareProductGroup();
			// Does what the driver's run does in between: one lookup thread per product, all
			// joined before adjusting.
			Thread[] lookups = Array.ConvertAll(driver.xAmazonProductGroup.Products, product => new Thread(product.LookupThreaded));
			Array.ForEach(lookups, lookup => lookup.Start());
			Array.ForEach(lookups, lookup => lookup.Join());
			driver.AdjustPricesFromProductGroup();

			Assert.Equal(5, driver.xAmazonProductGroup.Products.Length);
			Assert.All(driver.xAmazonProductGroup.Products, product => Assert.True(product.ThreadedWorkComplete));
			Assert.Equal(Adjusted, PricesOnPage(driver.HTMLDocument));
		}
	}

	[Fact]
	public void LookupReadsTheOffersOfEachCondition()
	{
		using (new AmazonServer())
		{
			AmazonProduct product = new AmazonProduct();
			product.Lookup("0596004478");

			AmazonProduct.PriceData used = product.UsedPrices;
			Assert.True(used.IsSetSuccessfully);
			Assert.Equal(new[] { 19.99m, 19.99m, 22.50m, 24.95m, 30.00m }, used.LowestPrices);
			Assert.Equal(new[] { "A1BOOKBARN", "A3READMORE", "A4PAGES", "A2OURSTORE", "A5SHELF" }, used.BaseSellerIDInfoArray);
			Assert.Equal("Read More", used.BaseSellerInfoArray[1]);
			Assert.Equal(19.99m, used.LowestPrice);
			// Two offers at 19.99; TieBreakerPrice 19.98 is one cent under them, FirstPriceGap
			// 22.50 - 19.99 = 2.51.
			Assert.Equal(2, used.LowestPriceCount);
			Assert.Equal(19.98m, used.TieBreakerPrice);
			Assert.Equal(22.50m, used.NextLowestPrice);
			Assert.Equal(2.51m, used.FirstPriceGap);
			// Five prices: median is the third, 22.50; average 117.43 / 5 = 23.486.
			Assert.Equal(22.50m, used.MedianPriceOfFirst25);
			Assert.Equal(23.486m, used.AverageOfFirst25);
			Assert.Equal(30.00m, used.HighestPriceOfFirst25);
			Assert.Equal(new[] { 35.00m, 39.99m, 44.00m }, product.NewPrices.LowestPrices);
			Assert.Equal(39.99m, product.NewPrices.MedianPriceOfFirst25);
			Assert.Equal(60.00m, product.CollectablePrices.LowestPrice);

			product.Lookup("0201633612");
			Assert.False(product.NewPrices.IsSetSuccessfully);
			Assert.Equal(-1m, product.UsedPrices.FirstPriceGap);

			AmazonProduct threaded = new AmazonProduct();
			threaded.ProductIDToLookUp = "0596004478";
			threaded.LookupThreaded();
			Assert.Equal(60.00m, threaded.CollectablePrices.LowestPrice);
		}
	}

	[Fact]
	public void BasicGetFetchesThePageWithTheDataAsItsQuery()
	{
		using (AmazonServer server = new AmazonServer())
		{
			string page = new AmazonProduct.SimpleWebBot().BasicGet(server.Address + "/open-listings", "", "from test");
			// The data is sent as the query with its space as '+', and the stub echoes it into the
			// form action.
			Assert.Contains("action=\"" + server.Address + "/open-listings?from+test\"", page);
		}
	}

	[Fact]
	public void MainWindowLoadsThePageAndAdjustsItsPrices()
	{
		using (new AmazonServer())
		using (Form1 window = new Form1())
		{
			window.Show();
			// An amazon.com address; the default proxy sends it to the stub.
			window.textBoxAddress.Text = "http://www.amazon.com/open-listings";
			window.textBoxStoreID.Text = "A2OURSTORE";
			window.textBoxLowestPrice.Text = "5.00";
			window.textBoxPriceCut.Text = "0.01";
			window.textBoxPriceIfOnlyOneItemIsAvailable.Text = "49.95";

			window.buttonGo.PerformClick();
			Assert.Contains("Teach Yourself C# & .NET", window.textBoxPage.Text);
			window.buttonAdjustPrices.PerformClick();
			WaitForTheDriver(window);

			Assert.Equal(Adjusted, PricesOnPage(window.HTMLDocument));
			Assert.Contains("$94.99", window.textBoxPage.Text);
			// The log holds one "Title : " per listing.
			Assert.Equal(5, window.textBoxLog.Text.Split(new[] { "Title : " }, StringSplitOptions.None).Length - 1);

			// Go while the driver runs loads the page, but Adjust Prices stays off until the driver has finished
			window.buttonAdjustPrices.PerformClick();
			window.buttonGo.PerformClick();
			Assert.False(window.buttonAdjustPrices.Enabled);
			WaitForTheDriver(window);
			Assert.True(window.buttonAdjustPrices.Enabled);
		}
	}

	/// <summary>
	/// Pumps messages so timer1 can tick on this thread; gives up after 30 seconds.
	/// </summary>
	static void WaitForTheDriver(Form1 window)
	{
		DateTime end = DateTime.Now.AddSeconds(30);
		while (window.timer1.Enabled && DateTime.Now < end)
		{
			Application.DoEvents();
			Thread.Sleep(1);
		}
	}
}
