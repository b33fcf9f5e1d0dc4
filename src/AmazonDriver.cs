/*
 * Reprices the seller listings shown on a loaded open-listings page. It parses the page's HTML
 * into OpenListing rows and turns each row into an AmazonProduct with a product ID and condition.
 * It then looks up market prices, asks PriceAdjuster for a new price, writes that price into the
 * row's "p."+TagID input and clicks the page's saveChanges element. Initialize must run first,
 * because every page method reads HTMLDocument and progressBar1 without checking them. AdustPrices
 * does the whole job in one pass through UpdatePricesOnPage, while PrepareProductGroup followed by
 * AdjustPricesFromProductGroup separates building the product group from writing the prices.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using mshtml;
namespace AmazonSigninTest
{
	public class AmazonDriver
	{
		
		/// <summary>
		/// Product group built by PrepareProductGroup and read by AdjustPricesFromProductGroup;
		/// Initialize and PrepareProductGroup each replace it with a new group.
		/// </summary>
		public AmazonProductGroup xAmazonProductGroup;
		public string StoreID;
		/// <summary>
		/// Price used when PriceAdjuster finds no competing offer above zero; it is still raised to
		/// LowestPrice if it is below that.
		/// </summary>
		public decimal PriceIfOnlyOneItemIsAvailable;
		public StringDictionary ProductInfo = new StringDictionary();
		public ProgressBar progressBar1 ;
		public IHTMLDocument2 HTMLDocument;
				
		/// <summary>
		/// True when idle; AdustPrices holds it false while UpdatePricesOnPage runs.
		/// </summary>
		public bool finished = true;
		/// <summary>
		/// Report for the product processed most recently, rewritten for each listing; AdustPrices
		/// empties it before and after a run.
		/// </summary>
		public string Message = "";
		/// <summary>
		/// Floor for every adjusted price: PriceAdjuster raises any smaller result to this value.
		/// </summary>
		public decimal LowestPrice = 0;
		/// <summary>
		/// Amount taken off the lowest competing price, e.g. 10.00 with a cut of 0.25 gives 9.75.
		/// </summary>
		public decimal PriceCut = 0;

		public BasicData [] BasicDataArray = new BasicData[0];



		public AmazonDriver()
		{
			xAmazonProductGroup= new AmazonProductGroup();
		}

		/// <summary>
		/// Stores the pricing settings, page and progress bar used by the later calls, and starts a
		/// new, empty product group.
		/// </summary>
		public  void Initialize(string temp ,string CurrentStoreID , decimal CurrentPriceIfOnlyOneItemIsAvailable, decimal CurrentLowestPrice, decimal CurrentPriceCut, IHTMLDocument2 CurrentHTMLDocument,ProgressBar CurrentprogressBar)
		{					
			xAmazonProductGroup = new AmazonProductGroup();
			StoreID = CurrentStoreID;
			PriceIfOnlyOneItemIsAvailable = CurrentPriceIfOnlyOneItemIsAvailable;
			LowestPrice = CurrentLowestPrice;
			PriceCut = CurrentPriceCut;
			progressBar1 = CurrentprogressBar ;
			HTMLDocument = CurrentHTMLDocument;						
		}		
		
	
		/// <summary>
		/// Scans the page's input elements by name prefix instead of parsing table rows: "a.Y"
		/// inputs give product IDs, "t.Y" titles and "cp.Y" current prices. These are paired only
		/// by position, so the cv-th input of each prefix must belong to the same listing. The
		/// local group hides the field, so the field is left untouched. Any exception ends the
		/// whole pass silently, before the save click.
		/// </summary>
		private void UpdatePricesOnPagex()
		{
			AmazonProductGroup xAmazonProductGroup = new AmazonProductGroup();
			try
			{								
				IHTMLElementCollection inputs = (IHTMLElementCollection) HTMLDocument.all.tags("input");
				StringCollection xnames =  new StringCollection();
				StringCollection xvalues =  new StringCollection();
				
				StringCollection xtitles =  new StringCollection();
				StringCollection xcurrentpricecollection =  new StringCollection();
				
				System.Collections.IEnumerator e4 = inputs.GetEnumerator();		
				while (e4.MoveNext()) 
				{
					IHTMLInputElement i1 = (IHTMLInputElement) e4.Current;
					string i1NameTrim = i1.name.Trim();
					if (i1NameTrim.IndexOf("a.Y") == 0) 
					{
						// Stores the name of the matching price input, e.g. "a.Y17" becomes
						// "p.Y17", so the second pass can find that input by name.
						string csname = i1NameTrim.Replace("a.Y" , "p.Y");
						xnames.Add(csname);
						xvalues.Add(i1.value );
					}
					if (i1NameTrim.IndexOf("t.Y") == 0) 
					{
						xtitles.Add(i1.value );
					}
					if (i1NameTrim.IndexOf("cp.Y") == 0) 
					{
						xcurrentpricecollection.Add(i1.value );
					}		
				}
				
				
				string body = HTMLDocument.body.innerText.Trim();
				this.progressBar1.Maximum = xnames.Count;
				this.progressBar1.Minimum = 0;
				this.progressBar1.Value = 0;
				
				// Rewinds the enumerator so the same input collection is walked again, this time
				// looking for the price inputs.
				e4.Reset();				
				
				while (e4.MoveNext()) 
				{
					IHTMLInputElement i1 = (IHTMLInputElement) e4.Current;
					string i1NameTrim = i1.name.Trim();
					// A price input whose name equals the cv-th stored name takes its title, ID
					// and current price from index cv of the other collections.
					for (int cv = 0 ; cv  < xnames.Count ; cv++)
					{
						if (i1NameTrim.Trim() == xnames[cv].Trim())
						
						{
							AmazonProduct CurrentProduct = new AmazonProduct();
							CurrentProduct.TempID = i1NameTrim.Trim();
							CurrentProduct.Title = xtitles[cv].Trim();
							CurrentProduct.ProductID = xvalues[cv].Trim();
							CurrentProduct.ProductIDToLookUp = CurrentProduct.ProductID ;
							CurrentProduct.SetCondtion(body);
						

							// A current price that is not a valid decimal throws here, and the
							// outer catch drops the rest of the pass.
							CurrentProduct.CurrentPrice = Convert.ToDecimal(xcurrentpricecollection[cv]);
							xAmazonProductGroup.Add(CurrentProduct);
							
						}
					}
				}

				xAmazonProductGroup.SetProducts();

				for (int icv =0 ; icv < xAmazonProductGroup.Products.Length ; icv++)
				{
					// Each product is looked up before the adjustment pass below; the progress bar
					// advances once per product, up to the input count set above.
					xAmazonProductGroup.Products[icv].Lookup(xAmazonProductGroup.Products[icv].ProductID );
					AmazonProduct currentAmazonProduct = xAmazonProductGroup.Products[icv] ;
					string CRLF = "\r\n";
					string M = ""; 
					M = M + DateTime.Now.ToLongDateString() ;
					M = M + CRLF;
					M = M + DateTime.Now.ToLongTimeString() ;
					M = M + CRLF;
					M = M + currentAmazonProduct.Title.Trim() ;
					M = M + CRLF;
					M = M + currentAmazonProduct.CurrentPrice.ToString() ;
					M = M + CRLF;
					M = M + CRLF;
					M = M + currentAmazonProduct.UsedPrices.ToString();
					M = M + CRLF;
					M = M + currentAmazonProduct.NewPrices.ToString();
					M = M + CRLF;
					M = M + "****************************" ;
					M = M + CRLF;
					M = M + CRLF;
					this.Message = M;
					progressBar1.Value = progressBar1.Value + 1;
				}

				//jump to start of page
				e4.Reset();				
				
				while (e4.MoveNext()) 
				{
					IHTMLInputElement i1 = (IHTMLInputElement) e4.Current;
					string i1NameTrim = i1.name.Trim();
					for (int cv = 0 ; cv  < xnames.Count ; cv++)
					{
						if (i1NameTrim.Trim() == xnames[cv].Trim())						
						{
							AmazonProduct currentAmazonProduct = xAmazonProductGroup.GetProductFromTempID(i1NameTrim.Trim());
							PriceAdjuster xPriceAdjuster = new PriceAdjuster();
							// "F2" writes two decimal places, so 9.5 becomes "9.50".
							i1.value = xPriceAdjuster.GetAdjustedPrice(this.StoreID , 
								LowestPrice ,
								PriceCut ,
								PriceIfOnlyOneItemIsAvailable , 
								currentAmazonProduct ).ToString("F2");
													
						}
					}
				}
				
				
				this.progressBar1.Value = xnames.Count;
				
				// Reached only when every step above succeeded.
				ClickSaveButton();
				
			}
			catch (Exception)
			{
			}
		} //END UpdatePricesOnPage


		/// <summary>
		/// Main repricing path, called by AdustPrices. Each parsed listing is handled in its own
		/// try block, so a listing that throws is skipped along with its progress step and its
		/// report, and the loop moves on. The save click at the end runs after all listings and is
		/// not guarded.
		/// </summary>
		private void UpdatePricesOnPage()
		{
			IHTMLElementCollection inputs = (IHTMLElementCollection) HTMLDocument.all.tags("input");
			Parser xparser = new Parser();
			OpenListing[] xOpenListing = xparser.ParseOpenListingsPage(HTMLDocument.body.outerHTML);

			this.progressBar1.Maximum = xOpenListing.Length;
			this.progressBar1.Minimum = 0;
			this.progressBar1.Value = 0;
			
			
			for (int iolc = 0 ; iolc < xOpenListing.Length ; iolc++)
			{
				try
				{
				AmazonProduct CurrentProduct = new AmazonProduct();
				CurrentProduct.TempID = xOpenListing[iolc].TagID.Trim();
				CurrentProduct.Title = xOpenListing[iolc].ProductName.Trim();
				CurrentProduct.ProductID = xOpenListing[iolc].ProductID.Trim();
				CurrentProduct.ProductIDToLookUp = CurrentProduct.ProductID ;


				// The four Used grades map to ConditionUsed, New maps to ConditionNew and the four
				// Collectible grades map to ConditionCollectable; Not_used, Refurbished and NotSet
				// leave Condition as the AmazonProduct constructor set it.
				if (xOpenListing[iolc].EnumeratedCondition == ItemCondition.Used_Acceptable)
				{
					CurrentProduct.Condition = AmazonProduct.ConditionUsed;
				}
				else if (xOpenListing[iolc].EnumeratedCondition ==  ItemCondition.Used_Good)
				{
					CurrentProduct.Condition = AmazonProduct.ConditionUsed;
				}
				else if (xOpenListing[iolc].EnumeratedCondition ==  ItemCondition.Used_Like_New)
				{
					CurrentProduct.Condition = AmazonProduct.ConditionUsed;
				}
				else if (xOpenListing[iolc].EnumeratedCondition ==  ItemCondition.Used_Very_Good)
				{
					CurrentProduct.Condition = AmazonProduct.ConditionUsed;
				}
				else if (xOpenListing[iolc].EnumeratedCondition ==  ItemCondition.New)
				{
					CurrentProduct.Condition = AmazonProduct.ConditionNew;
				}
				else if (xOpenListing[iolc].EnumeratedCondition ==  ItemCondition.Collectible_Acceptable)
				{
					CurrentProduct.Condition = AmazonProduct.ConditionCollectable;
				}
				else if (xOpenListing[iolc].EnumeratedCondition ==  ItemCondition.Collectible_Good)
				{
					CurrentProduct.Condition = AmazonProduct.ConditionCollectable;
				}
				else if (xOpenListing[iolc].EnumeratedCondition ==  ItemCondition.Collectible_Like_New)
				{
					CurrentProduct.Condition = AmazonProduct.ConditionCollectable;
				}
				else if (xOpenListing[iolc].EnumeratedCondition ==  ItemCondition.Collectible_Very_Good)
				{
					CurrentProduct.Condition = AmazonProduct.ConditionCollectable;
				}




				// Lookup runs before GetAdjustedPrice, which reads the product's UsedPrices,
				// NewPrices and CollectablePrices.
				CurrentProduct.CurrentPrice = xOpenListing[iolc].CurrentPrice;
				CurrentProduct.Lookup(CurrentProduct.ProductID);						
				// The price input is named "p." plus the TagID that Parser cut from the row's "a."
				// input, e.g. "a.X9" gives TagID "X9" and input "p.X9". item(name, 0) takes the
				// first element with that name; if there is none, setting its value throws and the
				// listing is skipped.
				IHTMLInputElement inputCurrentPrice = (IHTMLInputElement) inputs.item("p." + xOpenListing[iolc].TagID ,0);
				PriceAdjuster xPriceAdjuster = new PriceAdjuster();
				inputCurrentPrice.value = xPriceAdjuster.GetAdjustedPrice(this.StoreID , 
					LowestPrice ,
					PriceCut ,
					PriceIfOnlyOneItemIsAvailable , 
					CurrentProduct ).ToString("F2");							
					string CRLF = "\r\n";
					string M = ""; 
					M = M + DateTime.Now.ToLongDateString() ;
					M = M + "  :  ";
					M = M + DateTime.Now.ToLongTimeString() ;
					M = M + CRLF;
					M = M + "Title : "+ CurrentProduct.Title.Trim() ;
					M = M + CRLF;
					M = M + CRLF;
					// "C" formats with the current culture's currency symbol, while the adjusted
					// line prints a literal "$" before the page value.
					M = M + "Current Price : "+  CurrentProduct.CurrentPrice.ToString("C") ;
					M = M + CRLF;
					M = M + "Adjusted Price : $" +  inputCurrentPrice.value.Trim();
					M = M + CRLF;
					M = M + CRLF;
					M = M + "USED";
					M = M + CRLF;
					M = M + "****************************" ;
					M = M + CRLF;
					M = M + CurrentProduct.UsedPrices.ToString();
					M = M + CRLF;
					M = M + "NEW";
					M = M + CRLF;
					M = M + "****************************" ;
					M = M + CRLF;
					M = M + CurrentProduct.NewPrices.ToString();
					M = M + CRLF;
					M = M +	"COLLECTABLE";
					M = M + CRLF;
					M = M +	"****************************";
					M = M + CRLF;
					M = M + CurrentProduct.CollectablePrices.ToString();
					M = M + CRLF;
					M = M + CRLF;
					M = M + CRLF;
					this.Message = M;
					this.progressBar1.Value = this.progressBar1.Value + 1;
				}
				catch(Exception)
				{
				}
			}

			// Fills the bar even when some listings failed and did not advance it.
			this.progressBar1.Value = xOpenListing.Length;
			ClickSaveButton();
		}	//END UpdatePricesOnPage

		/// <summary>
		/// Rebuilds the product group from the parsed listings with the same condition mapping as
		/// UpdatePricesOnPage, but without Lookup, price writes or a save click. A listing that
		/// throws is left out of the group. SetProducts runs after every listing, so Products
		/// follows the listings added so far.
		/// </summary>
		public void PrepareProductGroup()
		{
			IHTMLElementCollection inputs = (IHTMLElementCollection) HTMLDocument.all.tags("input");
			Parser xparser = new Parser();
			OpenListing[] xOpenListing = xparser.ParseOpenListingsPage(HTMLDocument.body.outerHTML);
			
			xAmazonProductGroup = new AmazonProductGroup();

			for (int iolc = 0 ; iolc < xOpenListing.Length ; iolc++)
			{
				try
				{
					AmazonProduct CurrentProduct = new AmazonProduct();
					CurrentProduct.TempID = xOpenListing[iolc].TagID.Trim();
					CurrentProduct.Title = xOpenListing[iolc].ProductName.Trim();
					CurrentProduct.ProductID = xOpenListing[iolc].ProductID.Trim();
					CurrentProduct.ProductIDToLookUp = CurrentProduct.ProductID ;

					if (xOpenListing[iolc].EnumeratedCondition == ItemCondition.Used_Acceptable)
					{
						CurrentProduct.Condition = AmazonProduct.ConditionUsed;
					}
					else if (xOpenListing[iolc].EnumeratedCondition ==  ItemCondition.Used_Good)
					{
						CurrentProduct.Condition = AmazonProduct.ConditionUsed;
					}
					else if (xOpenListing[iolc].EnumeratedCondition ==  ItemCondition.Used_Like_New)
					{
						CurrentProduct.Condition = AmazonProduct.ConditionUsed;
					}
					else if (xOpenListing[iolc].EnumeratedCondition ==  ItemCondition.Used_Very_Good)
					{
						CurrentProduct.Condition = AmazonProduct.ConditionUsed;
					}
					else if (xOpenListing[iolc].EnumeratedCondition ==  ItemCondition.New)
					{
						CurrentProduct.Condition = AmazonProduct.ConditionNew;
					}
					else if (xOpenListing[iolc].EnumeratedCondition ==  ItemCondition.Collectible_Acceptable)
					{
						CurrentProduct.Condition = AmazonProduct.ConditionCollectable;
					}
					else if (xOpenListing[iolc].EnumeratedCondition ==  ItemCondition.Collectible_Good)
					{
						CurrentProduct.Condition = AmazonProduct.ConditionCollectable;
					}
					else if (xOpenListing[iolc].EnumeratedCondition ==  ItemCondition.Collectible_Like_New)
					{
						CurrentProduct.Condition = AmazonProduct.ConditionCollectable;
					}
					else if (xOpenListing[iolc].EnumeratedCondition ==  ItemCondition.Collectible_Very_Good)
					{
						CurrentProduct.Condition = AmazonProduct.ConditionCollectable;
					}
					xAmazonProductGroup.Add(CurrentProduct);
					
				}
				catch(Exception)
				{
					
				}
				this.xAmazonProductGroup.SetProducts();
			}
		}

		/// <summary>
		/// Writes an adjusted price into the "p."+TagID input of each product in the group. It does
		/// not call Lookup, so PriceAdjuster works from whatever price lists the products already
		/// hold. The first exception ends the loop and is shown in a message box; the save click
		/// still follows.
		/// </summary>
		public void AdjustPricesFromProductGroup()
		{
			try
			{
				IHTMLElementCollection xinputs = (IHTMLElementCollection) HTMLDocument.all.tags("input");
				this.xAmazonProductGroup.SetProducts();
				for (int iolc = 0 ; iolc < this.xAmazonProductGroup.Products.Length ; iolc++)
				{
					IHTMLInputElement inputCurrentPrice = (IHTMLInputElement) xinputs.item("p." + this.xAmazonProductGroup.Products[iolc].TempID ,0);
					PriceAdjuster xPriceAdjuster = new PriceAdjuster();
					inputCurrentPrice.value = xPriceAdjuster.GetAdjustedPrice(this.StoreID , 
						this.LowestPrice ,
						this.PriceCut ,
						this.PriceIfOnlyOneItemIsAvailable , 
						this.xAmazonProductGroup.Products[iolc] ).ToString("F2");
				}
			}
			catch(Exception xex)
			{
				MessageBox.Show("inside" + xex.ToString());
			}
			ClickSaveButton();
		}
		
		
		/// <summary>
		/// Clicks the page element named saveChanges. The cast or the click throws if no element
		/// has that name or it is not an input element, and nothing here catches that.
		/// </summary>
		public void ClickSaveButton()
		{
			HTMLInputElementClass xhtmlelemclass = (HTMLInputElementClass) HTMLDocument.all.item("saveChanges" , 0);
			xhtmlelemclass.click();
		}

		/// <summary>
		/// Marks the run as unfinished and clears Message around UpdatePricesOnPage; if that call
		/// throws, finished stays false and the exception reaches the caller.
		/// </summary>
		public void AdustPrices()
		{
				this.Message = "";
				this.finished = false;
			UpdatePricesOnPage();
						this.Message = "";
				this.finished = true;
		}
	}
}
