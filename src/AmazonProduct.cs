using System;
using System.IO;
using System.Web;
using System.Net;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Collections.Specialized;

namespace AmazonSigninTest {
	/// <summary>
	/// Holds one listing's own state (current price, condition) plus the scraped offer prices for
	/// each condition, and works out a price to list at.
	/// </summary>
	public class AmazonProduct {
		public bool ThreadedRecorded;
		public bool ThreadedWorkComplete;
		public string ProductIDToLookUp;
		public decimal CurrentPrice;
		public string TempID;
		public PriceData UsedPrices;
		public PriceData NewPrices;
		public PriceData CollectablePrices;
		public string Title;
		public const int ConditionNotSet=-1;
		public const int ConditionNew=0;
		public const int ConditionUsed=1;
		public const int ConditionCollectable=2;
		public int Condition;
		public decimal SalesRank;
		public string ProductID;
		public AmazonProduct() {
			Clear();
		}
		/// <summary>
		/// Numeric fields use -1 to mean not yet known. The pricing code compares against these, so
		/// an unset CurrentPrice of -1 counts as below any real lowest price.
		/// </summary>
		public void Clear() {
			ThreadedRecorded = false;
			ThreadedWorkComplete = false;
			ProductIDToLookUp = "";
			TempID = "";
			CurrentPrice = -1;
			Title = "";
			Condition = AmazonProduct.ConditionNotSet;
			UsedPrices = new PriceData();
			NewPrices = new PriceData();
			CollectablePrices = new PriceData();
			SalesRank = -1;
			ProductID ="";
		}
		/// <summary>
		/// ThreadedWorkComplete becomes true only after all three lookups return. ThreadedRecorded
		/// is cleared so the result can be picked up once per run.
		/// </summary>
		public void LookupThreaded() {
			ThreadedWorkComplete = false;
			UsedPrices.LookUp(ProductIDToLookUp,"used");
			NewPrices.LookUp(ProductIDToLookUp,"new");
			CollectablePrices.LookUp(ProductIDToLookUp,"collectible");
			ThreadedRecorded = false;
			ThreadedWorkComplete = true;
		}
		public void Lookup(string ProductID) {
			UsedPrices.LookUp(ProductID,"used");
			NewPrices.LookUp(ProductID,"new");
			CollectablePrices.LookUp(ProductID,"collectible");
		}
		/// <summary>
		/// Reads the text between ProductID and "Edit" (upper-cased by GetData), drops the title
		/// from it, and keys on the words left. Order matters: "used" wins over "col", which wins
		/// over "new". Returns false and leaves ConditionNotSet when nothing matches. ProductID is
		/// used as a regex pattern here.
		/// </summary>
		public bool SetCondtion(string input) {
			Condition = AmazonProduct.ConditionNotSet;
			DataGrabber aGrabber  = new DataGrabber();
			string BeginTag = ProductID;
			string EndTag = "Edit";
			string[] foundItems = aGrabber.GetData(input, BeginTag, EndTag);
			if (foundItems.Length > 0) {
				string title = Title.ToLower();
				string cond = foundItems[0].ToLower();
				// Removed so that words in the title itself don't set the condition.
				cond = cond.Replace(title,"");
				cond = cond.Trim();
				if (cond.IndexOf("used") > -1) {
					Condition = AmazonProduct.ConditionUsed;
					return true;
				}
				if (cond.IndexOf("col") > -1) {
					Condition = AmazonProduct.ConditionCollectable;
					return true;
				}
				if (cond.IndexOf("new") > -1) {
					Condition = AmazonProduct.ConditionNew;
					return true;
				}
			}
			return false;
		}
		public void Test() {
			string ASIN = "0596004478";
			Lookup(ASIN);
			Console.WriteLine("USED");
			Console.WriteLine(UsedPrices.ToString());
			Console.WriteLine("New");
			Console.WriteLine(NewPrices.ToString());
			Console.WriteLine("Collectable");
			Console.WriteLine(CollectablePrices.ToString());
		}
		/// <summary>
		/// Undercuts the lowest price by mPriceCut unless this listing alone holds the lowest
		/// price, in which case that price is kept. Example: lowest 10.00 and cut 0.01 gives 9.99.
		/// A CurrentPrice below the lowest is raised to just under it.
		/// </summary>
		private decimal GetNormalSuggestedPrice(decimal mPriceCut, PriceData mPriceData) {
			decimal resultPrice = -1;
			if (CurrentPrice > mPriceData.LowestPrice) {
				resultPrice = mPriceData.LowestPrice - mPriceCut;
			} else if (CurrentPrice == mPriceData.LowestPrice) {
				if(mPriceData.MoreThanOneLowestPrice) {
					resultPrice = mPriceData.LowestPrice - mPriceCut;
				} else {
					resultPrice = mPriceData.LowestPrice;
				}
			} else if (CurrentPrice < mPriceData.LowestPrice) {
				resultPrice = mPriceData.LowestPrice - mPriceCut;
			}
			return resultPrice;
		}
		private decimal CheckPrices(bool mRaiseToJustUnderNextLowestPrice, decimal mPriceCut, PriceData CurrentPriceData) {
			if(CurrentPriceData.IsSetSuccessfully == false) {
				// there are no other used or new sellers of the product
				//leave it as it is
				return CurrentPrice;
			}
			decimal resultPrice = -1;
			// When this listing already holds the lowest price and a higher price exists, it is
			// priced just under that next one instead. Example: current 10.00, next lowest 12.00
			// and cut 0.01 gives 11.99.
			if(mRaiseToJustUnderNextLowestPrice == true && CurrentPrice == CurrentPriceData.LowestPrice && CurrentPriceData.NextLowestPrice > CurrentPriceData.LowestPrice) {
				//Price against the next lowest price
				PriceData aPriceData = new PriceData();
				// A fresh PriceData has MoreThanOneLowestPrice false, so the next price is treated
				// as a single target.
				aPriceData.LowestPrice = CurrentPriceData.NextLowestPrice;
				resultPrice = GetNormalSuggestedPrice(mPriceCut, aPriceData);
			} else {
				resultPrice = GetNormalSuggestedPrice(mPriceCut, CurrentPriceData);
			}
			return resultPrice;
		}
		public bool ValidPage(string BeginTag, string EndTag, string pageText) {
			DataGrabber aGrabber = new DataGrabber();
			string[] dataElement = aGrabber.GetData(pageText, BeginTag, EndTag);
			if(dataElement.Length > 0) {
				return true;
			}
			return false;
		}
		/// <summary>
		/// Picks the price list matching Condition and clamps the result to at least mLowestPrice.
		/// With ConditionNotSet the result is just mLowestPrice.
		/// </summary>
		public decimal GetRecomendedPrice(decimal mLowestPrice, decimal mPriceCut, bool mRaiseToJustUnderNextLowestPrice) {
			mRaiseToJustUnderNextLowestPrice = true;
			decimal resultPrice = -1;
			if(Condition == AmazonProduct.ConditionNew) {
				resultPrice = CheckPrices(mRaiseToJustUnderNextLowestPrice, mPriceCut, NewPrices);
			} else if(Condition == AmazonProduct.ConditionCollectable) {
				resultPrice = CheckPrices(mRaiseToJustUnderNextLowestPrice, mPriceCut, CollectablePrices);
			} else if(Condition == AmazonProduct.ConditionUsed) {
				// Used items also compete with new offers whenever a new one is cheaper than the
				// cheapest used one.
				if(NewPrices.LowestPrice < UsedPrices.LowestPrice && NewPrices.IsSetSuccessfully == true) {
					resultPrice = CheckPrices(mRaiseToJustUnderNextLowestPrice, mPriceCut, NewPrices);
				} else {
					resultPrice = CheckPrices(mRaiseToJustUnderNextLowestPrice, mPriceCut, UsedPrices);
				}
			}
			// This also lifts the -1 result and the unchanged CurrentPrice result up to the floor.
			if(resultPrice < mLowestPrice) {
				resultPrice = mLowestPrice;
			}
			return resultPrice;
		}
		public string GetInfo() {
			string CR = "\r\n";
			string input = "";
			input += CR;
			input += CR;
			input += "Title";
			input += CR;
			input += Title;
			input += CR;
			input += ProductID;
			input += CR;
			input += CurrentPrice.ToString();
			input += CR;
			input += Condition.ToString();
			input += CR;
			input += "USED";
			input += UsedPrices.ToString();
			input += "New";
			input += NewPrices.ToString();
			input += "Collectable";
			input += CollectablePrices.ToString();
			return input;
		}
		/// <summary>
		/// Offer prices scraped from one offer-listing page for one condition; -1 fields mean not
		/// found.
		/// </summary>
		public class PriceData {
			public bool IsSetSuccessfully;
			public string[] BaseSellerIDInfoArray;
			public string[] BaseSellerInfoArray;
			public decimal[] LowestPrices;
			public decimal LowestPrice;
			public decimal TieBreakerPrice;
			public decimal HighestPriceOfFirst25;
			public decimal AverageOfFirst25;
			public bool MoreThanOneLowestPrice;
			public int LowestPriceCount;
			public int NumberForSale;
			public decimal NextLowestPrice;
			public decimal FirstPriceGap;
			public decimal MedianPriceOfFirst25;
			public PriceData() {
				Clear();
			}
			public void Clear() {
				BaseSellerInfoArray = new string[0];
				TieBreakerPrice = -1;
				IsSetSuccessfully = false;
				LowestPrices = new decimal[0];
				LowestPrice = -1;
				MoreThanOneLowestPrice = false;
				LowestPriceCount = -1;
				NumberForSale = -1;
				NextLowestPrice = -1;
				FirstPriceGap = -1;
				MedianPriceOfFirst25 = -1;
				AverageOfFirst25 = -1;
				HighestPriceOfFirst25 = -1;
			}
			/// <summary>
			/// Clears first, so a failed or empty lookup leaves the -1 sentinels. Returns false
			/// only when an exception is thrown; whether prices were found is held in
			/// IsSetSuccessfully. SetLowestPrice must run before the setters that compare against
			/// LowestPrice, and SetNextLowestPrice must run before SetFirstPriceGap.
			/// </summary>
			public bool LookUp(string ProductID, string Condition) {
				Clear();
				try{
					string page = GetPage(ProductID, Condition);
					BaseSellerInfoArray = GetSellers(page);
					LowestPrices = GetPrices(page);
					IsSetSuccessfully = SetLowestPrice();
					SetMoreThanOneLowestPrice();
					SetMedianPriceOfFirst25();
					SetAverageOfFirst25();
					SetHighestPriceOfFirst25();
					SetNextLowestPrice();
					SetFirstPriceGap();
					TieBreakerPrice = LowestPrice;
					if(MoreThanOneLowestPrice == true) {
						// Example: two sellers at 5.00 give 4.99. A result of 0 or less becomes
						// -1.
						TieBreakerPrice = LowestPrice - 0.01M;
						if(TieBreakerPrice <= 0) {
							TieBreakerPrice = -1;
						}
					}
					// Replaces the value from SetLowestPrice, so a zero or negative lowest price
					// counts as not set.
					if(LowestPrice > 0) {
						IsSetSuccessfully = true;
					} else {
						IsSetSuccessfully = false;
					}
				}catch(Exception) {
					return false;
				}
				return true;
			}
			private void SetFirstPriceGap() {
				if(NextLowestPrice > LowestPrice) {
					FirstPriceGap = NextLowestPrice - LowestPrice;
				}
			}
			/// <summary>
			/// Takes the first sorted value strictly above LowestPrice, so ties are skipped: [10,
			/// 10, 12] gives 12. When all prices are equal it stays -1, and so does FirstPriceGap.
			/// </summary>
			private bool SetNextLowestPrice() {
				decimal[] oSortedList = GetSortedDecimalArray(LowestPrices);
				if(oSortedList.Length > 0) {
					for(int i=0; i<oSortedList.Length; i++) {
						if(oSortedList[i] > LowestPrice) {
							NextLowestPrice = oSortedList[i];
							i = oSortedList.Length;
							return true;
						}
					}
				}
				return false;
			}
			private decimal[] GetSortedDecimalArray(decimal[] Input) {
				ArrayList oTempArray = new ArrayList();
				for(int i=0; i<Input.Length; i++) {
					oTempArray.Add(Input[i]);
				}
				oTempArray.Sort();
				decimal[] resultArray = new decimal[oTempArray.Count];
				for(int i=0; i<oTempArray.Count; i++) {
					resultArray[i] = (decimal)oTempArray[i];
				}
				return resultArray;
			}
			private bool SetHighestPriceOfFirst25() {
				if(LowestPrices.Length > 0) {
					decimal highest = LowestPrices[0];
					for(int i=0; i<LowestPrices.Length; i++) {
						if(highest < LowestPrices[i] ) {
							highest = LowestPrices[i];
						}
					}
					HighestPriceOfFirst25 = highest;
					return true;
				}
				return false;
			}
			private bool SetAverageOfFirst25() {
				if(LowestPrices.Length > 0) {
					decimal total = 0;
					for(int i=0; i<LowestPrices.Length; i++) {
						total += LowestPrices[i];
					}
					decimal division = Convert.ToDecimal(LowestPrices.Length);
					AverageOfFirst25 = total / division;
					return true;
				}
				return false;
			}
			/// <summary>
			/// An even count averages the two middle values: [1, 2, 3, 4] uses indexes 1 and 2 and
			/// gives 2.5. Three values use index 1.
			/// </summary>
			private bool SetMedianPriceOfFirst25() {
				if(LowestPrices.Length > 0) {
					ArrayList oTempArray = new ArrayList();
					for(int i=0; i<LowestPrices.Length; i++) {
						oTempArray.Add(LowestPrices[i]);
					}
					oTempArray.Sort();
					int oMedian_Location = (oTempArray.Count/2)-1;
					if(oTempArray.Count%2 != 0) {
						oMedian_Location = oTempArray.Count/2;
					}
					try {
						MedianPriceOfFirst25 = (decimal)oTempArray[oMedian_Location];
						if(oTempArray.Count%2 == 0) {
							try{
								decimal result = (decimal)oTempArray[oMedian_Location+1];
								MedianPriceOfFirst25 = (MedianPriceOfFirst25 + result)/2;
							}catch(Exception){}
						}
						return true;
					}catch(Exception){}
				}
				return false;
			}
			/// <summary>
			/// LowestPriceCount stays -1 when there are no prices.
			/// </summary>
			private bool SetMoreThanOneLowestPrice() {
				MoreThanOneLowestPrice = false;
				if(LowestPrices.Length > 0) {
					LowestPriceCount = 0;
					for(int i=0; i<LowestPrices.Length; i++) {
						if(LowestPrice == LowestPrices[i]) {
							LowestPriceCount ++;
						}
					}
					if(LowestPriceCount > 1) {
						MoreThanOneLowestPrice = true;
					}
					return true;
				}
				return false;
			}
			private bool SetLowestPrice() {
				if(LowestPrices.Length > 0) {
					decimal lowest = LowestPrices[0];
					for(int i=0; i<LowestPrices.Length; i++) {
						if(lowest > LowestPrices[i] ) {
							lowest = LowestPrices[i];
						}
					}
					LowestPrice = lowest;
					return true;
				}
				return false;
			}
			/// <summary>
			/// ASIN and condition are inserted trimmed but not URL-encoded.
			/// </summary>
			private string GetURLString(string Condition, string ASIN) {
				string PatternString = "http://www.amazon.com/gp/product/offer-listing/<ASIN>/ref=dp_olp_1?condition=<CONDITION>";
				string URL = PatternString.Replace("<ASIN>",ASIN.Trim());
				URL = URL.Replace("<CONDITION>",Condition.Trim());
				return URL;
			}
			private string GetPage(string ASIN, string Condition) {
				string initialURL = GetURLString(Condition, ASIN);
				SimpleWebBot aBot = new SimpleWebBot();
				// Fetched with a POST carrying an empty body.
				return aBot.BasicPost(initialURL, "","");
			}
			/// <summary>
			/// Returns seller names. The matching seller IDs go into BaseSellerIDInfoArray at the
			/// same index.
			/// </summary>
			public string[] GetSellers(string page) {
				string aDelimiter = "\t";
				// Double quotes become single, so each link's attribute ends with "'>", the split
				// point between ID and name.
				page = page.Replace("\"","'");
				page = page.Replace("&nbsp;","");
				string StartTag = "Seller:";
				string EndTag = "</a>";
				DataGrabber aGrabber = new DataGrabber();
				string[] oSellerRawDataArray = aGrabber.GetDataPerserveCase(page, StartTag, EndTag);
				StringCollection oTemp = new StringCollection();
				for(int i = 0; i<oSellerRawDataArray.Length; i++) {
					string current = oSellerRawDataArray[i].Trim() + "</a>";
					StartTag = "seller=";
					EndTag = "</a>";
					DataGrabber aGrabber2 = new DataGrabber();
					foreach(string aLink in aGrabber2.GetDataPerserveCase(current, StartTag, EndTag)) {
						string temp = aLink.Trim();
						if(temp.Length > 0) {
							int BeginningLocation = temp.IndexOf(StartTag);
							int EndingLocation = temp.IndexOf(EndTag);
							temp = temp.Substring(BeginningLocation+StartTag.Length ,EndingLocation-(BeginningLocation+StartTag.Length));
							// The "'>" closing the link tag becomes a tab, separating the ID text
							// from the link text.
							temp = temp.Replace("'>",aDelimiter);
							oTemp.Add(temp);
						}
					}
				}
				string[] resultArray = new string[oTemp.Count];
				BaseSellerIDInfoArray = new string[oTemp.Count];
				for(int i=0; i<oTemp.Count; i++) {
					string[] strParts = oTemp[i].Split( aDelimiter.ToCharArray() );
					// A link without "'>" leaves only one part, so this throws; LookUp catches it
					// and returns false.
					resultArray[i] = strParts[1].Trim();
					BaseSellerIDInfoArray[i] = strParts[0].Trim();
				}
				return resultArray;
			}
			private decimal[] GetPrices(string page) {
				// Both quote styles become <QUOTE>, so the price tag matches however it is quoted.
				page = page.Replace("\"","<QUOTE>");
				page = page.Replace("'","<QUOTE>");
				page = page.Replace("&nbsp;","");
				string StartTag = "<b class=<QUOTE>price<QUOTE>>";
				string EndTag = "</b>";
				DataGrabber aGrabber = new DataGrabber();
				string[] oRawPriceStringArray = aGrabber.GetDataPerserveCase(page, StartTag, EndTag);
				ArrayList oTempArrayList = new ArrayList();
				for(int i = 0; i<oRawPriceStringArray.Length; i++) {
					string subString = oRawPriceStringArray[i].Replace(StartTag,"");
					subString = subString.Replace(EndTag,"");
					subString = subString.Replace("$","");
					// Text that doesn't parse as a decimal is skipped, so prices and sellers need
					// not line up by index.
					try {
						decimal temp = Convert.ToDecimal(subString);
						oTempArrayList.Add(temp);
					}catch(Exception) {}
				}
				decimal[] resultArray = new decimal[oTempArrayList.Count];
				for(int i=0; i<oTempArrayList.Count; i++) {
					resultArray[i] = (decimal)oTempArrayList[i];
				}
				return resultArray;
			}
			public override string ToString() {
				string CR = "\r\n";
				string input = "";
				input = input + " Is Set Successfully : " + IsSetSuccessfully.ToString();
				input += CR;
				for(int i=0; i< LowestPrices.Length; i++) {
					input = input + " Lowest Prices : " + (i+1).ToString() + " : " + LowestPrices[i].ToString("C");
					// The index can run past the seller array, since prices and sellers are parsed
					// separately.
					try {
						input = input + "  :  " + BaseSellerInfoArray[i].Trim();
					}catch(Exception){}
					input += CR;
				}
				input = input + " Lowest Price : " + LowestPrice.ToString("C");
				input += CR;
				input = input + " Tie Breaker Price : " + TieBreakerPrice.ToString("C");
				input += CR;
				input = input + " More Than One LowestPrice : " + MoreThanOneLowestPrice.ToString();
				input += CR;
				input = input + " Lowest Price Count : " + LowestPriceCount.ToString();
				input += CR;
				input = input + " Next Lowest Price : " + NextLowestPrice.ToString("C");
				input += CR;
				input = input + " First Price Gap : " + FirstPriceGap.ToString("C");
				input += CR;
				input = input + " Median Price Of First 25 : " + MedianPriceOfFirst25.ToString("C");
				input += CR;
				input = input + " Average Of First 25 : " + AverageOfFirst25.ToString("C");
				input += CR;
				input = input + " Highest Price Of First 25 : " + HighestPriceOfFirst25.ToString("C");
				input += CR;
				return input;
			}
		}
		public class DataGrabber {
			public DataGrabber() {
			}
			/// <summary>
			/// Tags are regex patterns, not literal text. Matching ignores case and spans newlines,
			/// and .*? stops at the nearest end tag. Each result keeps both tags in their original
			/// case.
			/// </summary>
			public string[] GetDataPerserveCase(string Input, string BeginTag, string EndTag) {
				BeginTag = BeginTag.ToUpper();
				EndTag = EndTag.ToUpper();
				string SearchPattern = ".*?";
				string aPattern = BeginTag + SearchPattern + EndTag;
				MatchCollection aMatchCollection = Regex.Matches(Input,aPattern,RegexOptions.IgnoreCase|RegexOptions.Singleline);
				string[] resultArray = new string[aMatchCollection.Count];
				if(aMatchCollection.Count > 0) {
					for(int i=0; i<aMatchCollection.Count; i++) {
						string returnTemp = aMatchCollection[i].Value;
						resultArray[i] = returnTemp.Trim();
					}
				}
				return resultArray;
			}
			/// <summary>
			/// Like GetDataPerserveCase, but it upper-cases everything and strips the tags,
			/// returning only the trimmed text between them.
			/// </summary>
			public string[] GetData(string Input, string BeginTag, string EndTag) {
				Input = Input.ToUpper();
				BeginTag = BeginTag.ToUpper();
				EndTag = EndTag.ToUpper();
				string SearchPattern = ".*?";
				string aPattern = BeginTag + SearchPattern + EndTag;
				MatchCollection aMatchCollection = Regex.Matches(Input,aPattern,RegexOptions.IgnoreCase|RegexOptions.Singleline);
				string[] resultArray = new string[aMatchCollection.Count];
				if(aMatchCollection.Count > 0) {
					for(int i=0; i<aMatchCollection.Count; i++) {
						string temp = aMatchCollection[i].Value.Trim();
						temp = temp.ToUpper();
						temp = temp.Replace(BeginTag,"");
						temp = temp.Replace(EndTag,"");
						temp = temp.Trim();
						resultArray[i] = temp;
					}
				}
				return resultArray;
			}
			public string GetPage(string URL) {
				WebClient aClient = new WebClient();
				byte[] arrByteData = aClient.DownloadData(URL);
				// ASCII decoding turns every non-ASCII byte into '?'.
				return System.Text.Encoding.ASCII.GetString(arrByteData);
			}
		}
		public class SimpleWebBot {
			public SimpleWebBot() {
			}
			public string BasicPost(string InitialURL, string InitialReferer, string PostSourceData)
			{
				Uri loginURI = new Uri(InitialURL);

				HttpWebRequest LoginRequest = (HttpWebRequest )HttpWebRequest.Create(loginURI);
				LoginRequest.Referer = InitialReferer;
			
				// Only spaces are encoded here; any other form encoding must already be done by
				// the caller.
				PostSourceData = PostSourceData.Replace(" ","+");
			
				LoginRequest.Method = "POST";
				LoginRequest.ContentType = "application/x-www-form-urlencoded"; //that's what IE uses to submit forms (multipart/form-data, is for uploading files)

				// Must equal the number of bytes written below; both use UTF-8.
				LoginRequest.ContentLength = Encoding.UTF8.GetByteCount(PostSourceData);
			
				LoginRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)";
			
				Stream aStream = LoginRequest.GetRequestStream();
				UTF8Encoding encoding = new UTF8Encoding();
				byte[] bytePost = encoding.GetBytes(PostSourceData);
				aStream.Write(bytePost, 0, bytePost.Length);
				// Closed before GetResponse so the body is complete when the request goes out.
				aStream.Close();
			
				HttpWebResponse LoginResponse = (HttpWebResponse)LoginRequest.GetResponse();
				Stream LoginResponseStream = LoginResponse.GetResponseStream();
				StreamReader LoginStreamToString = new StreamReader(LoginResponseStream, Encoding.UTF8);

				string returnString = LoginStreamToString.ReadToEnd();
				LoginResponse.Close();
				return returnString;
			}
			public string BasicGet(string InitialURL, string InitialReferer, string PostSourceData)
			{
				// The whole data string is URL-encoded as one value before being appended as the
				// query.
				PostSourceData = HttpUtility.UrlEncode(PostSourceData);
				Uri loginURI = new Uri(PostSourceData.Length > 0 ? InitialURL + "?" + PostSourceData : InitialURL);

				HttpWebRequest LoginRequest = (HttpWebRequest )HttpWebRequest.Create(loginURI);
				LoginRequest.Referer = InitialReferer;
			
				LoginRequest.Method = "GET";
				LoginRequest.ContentType = "application/x-www-form-urlencoded"; //that's what IE uses to submit forms (multipart/form-data, is for uploading files)

				LoginRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)";
			
				HttpWebResponse LoginResponse = (HttpWebResponse)LoginRequest.GetResponse();
				Stream LoginResponseStream = LoginResponse.GetResponseStream();
				StreamReader LoginStreamToString = new StreamReader(LoginResponseStream, Encoding.UTF8);

				string returnString = LoginStreamToString.ReadToEnd();
				LoginResponse.Close();
				return returnString;
			}
		}
	}
}
