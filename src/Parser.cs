/*
 * Reads the open-listings table from a page's HTML by cutting it into rows, cells and input tags
 * with AmazonProduct.DataGrabber, producing one OpenListing per table row that has cells. Cell
 * positions are fixed: SKU, submit date, listing ID and quantity come from the first four cells,
 * and the condition text from the sixth. Hidden inputs named "a.", "t." and "cp." supply the tag
 * ID with the product ID, the product name and the current price. OpenListing turns the condition
 * text into an ItemCondition, and BasicData is a small sortable record whose sort key is chosen
 * per instance.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Web;
using mshtml;

namespace AmazonSigninTest
{
	public class Parser
	{
		public Parser()
		{
		}

		/// <summary>
		/// Rows without cells are skipped. A row that throws keeps the fields filled before the
		/// failure and is still returned, without SetSuccessfully being set to true here, so
		/// callers get one entry per data row whether or not it parsed.
		/// </summary>
		public OpenListing[] ParseOpenListingsPage(string PageHTML)
		{
			AmazonProduct.DataGrabber aGrabber = new AmazonProduct.DataGrabber();
			ArrayList xOpenListings = new ArrayList();
			string[] rows = aGrabber.GetDataPerserveCase(PageHTML, "<tr", "</tr>");
			for (int irow = 0 ; irow < rows.Length ; irow++)
			{
				string[] cells = aGrabber.GetDataPerserveCase(rows[irow], "<td", "</td>");
				if (cells.Length == 0)
				{
					continue; // the header row
				}
				OpenListing xOpenListing = new OpenListing();
				try
				{
					xOpenListing.MerchantSKU = CellText(cells[0]);
					// Parsed with the current culture; an unreadable date throws and stops this
					// row.
					xOpenListing.DateSubmitted = Convert.ToDateTime(CellText(cells[1]));
					xOpenListing.ListingID = CellText(cells[2]);
					xOpenListing.CurrentQuantity = Convert.ToInt32(CellText(cells[3]));
					// The fifth cell is not read.
					xOpenListing.Condition = CellText(cells[5]);
					xOpenListing.SetCondition(xOpenListing.Condition);
					string[] inputs = aGrabber.GetDataPerserveCase(rows[irow], "<input", ">");
					for (int iinput = 0 ; iinput < inputs.Length ; iinput++)
					{
						string name = InputAttribute(inputs[iinput], "name");
						string value = InputAttribute(inputs[iinput], "value");
						// An "a." input gives the tag ID after the prefix and the product ID from
						// its value, e.g. name "a.X9" with value "B1" gives TagID "X9" and
						// ProductID "B1". An input without a quoted name yields "" and matches no
						// prefix.
						if (name.StartsWith("a."))
						{
							xOpenListing.TagID = name.Substring(2);
							xOpenListing.ProductID = value;
						}
						else if (name.StartsWith("t."))
						{
							xOpenListing.ProductName = value;
						}
						else if (name.StartsWith("cp."))
						{
							xOpenListing.CurrentPrice = Convert.ToDecimal(value);
						}
					}
					// Reached only after every conversion in the row succeeded.
					xOpenListing.SetSuccessfully = true;
				}
				catch (Exception)
				{
				}
				xOpenListings.Add(xOpenListing);
			}
			return (OpenListing[]) xOpenListings.ToArray(typeof(OpenListing));
		}

		/// <summary>
		/// Drops every tag, decodes entities and trims, e.g. "&lt;td&gt;&lt;b&gt;Used -
		/// Good&lt;/b&gt;&lt;/td&gt;" gives "Used - Good".
		/// </summary>
		private string CellText(string cell)
		{
			return HttpUtility.HtmlDecode(Regex.Replace(cell, "<[^>]*>", "")).Trim();
		}

		/// <summary>
		/// Finds the attribute after whitespace, with its value in double or single quotes. One of
		/// groups 2 and 3 is always empty, so joining them gives the value; an unquoted or missing
		/// attribute gives "".
		/// </summary>
		private string InputAttribute(string input, string name)
		{
			Match xMatch = Regex.Match(input, "\\s" + name + "\\s*=\\s*(\"([^\"]*)\"|'([^']*)')", RegexOptions.IgnoreCase);
			return HttpUtility.HtmlDecode(xMatch.Groups[2].Value + xMatch.Groups[3].Value);
		}
	}
	public partial class OpenListing  
	{
		public string Misc;
		public string TagID;
		public string MerchantSKU;
		public string ProductID;
		public decimal CurrentPrice;
		public int CurrentQuantity;
		public string ListingID;
		public string ProductName;
		public DateTime DateSubmitted;
		public string Condition;
		/// <summary>
		/// Set from Condition by SetCondition; the driver maps it to used, new or collectable.
		/// </summary>
		public ItemCondition EnumeratedCondition;
		public bool SetSuccessfully;

		public OpenListing()
		{
			this.Clear();
		}

		/// <summary>
		/// Compares the text exactly, case included, with eleven condition labels. Text matching
		/// none leaves EnumeratedCondition as it was, and the result is false only when that value
		/// is NotSet.
		/// </summary>
		public bool SetCondition(string ConditionString)
		{
			string UsedLikeN = "Used - Like New";
			string UsedVeryG = "Used - Very Good";
			string UsedGood= "Used - Good";
			string UsedAccept= "Used - Acceptable";
			string CollectLikeN = "Collectible - Like New";
			string CollectVeryG= "Collectible - Very Good";
			string CollectGood= "Collectible - Good";
			string CollectAccept= "Collectible - Acceptable";
			string NotUsed= "Not used";
			string Refurbish= "Refurbished";
			string NewCon= "New";

			if (ConditionString == UsedLikeN)
			{
				EnumeratedCondition = ItemCondition.Used_Like_New;
			}
			else if (ConditionString == UsedVeryG)
			{
				EnumeratedCondition = ItemCondition.Used_Very_Good;
			}
			else if (ConditionString == UsedGood)
			{
				EnumeratedCondition = ItemCondition.Used_Good;
			}
			else if (ConditionString == UsedAccept)
			{
				EnumeratedCondition = ItemCondition.Used_Acceptable;
			}
			else if (ConditionString == CollectLikeN)
			{
				EnumeratedCondition = ItemCondition.Collectible_Like_New;
			}
			else if (ConditionString == CollectVeryG)
			{
				EnumeratedCondition = ItemCondition.Collectible_Very_Good;
			}
			else if (ConditionString == CollectGood)
			{
				EnumeratedCondition = ItemCondition.Collectible_Good;
			}
			else if (ConditionString == CollectAccept)
			{
				EnumeratedCondition = ItemCondition.Collectible_Acceptable;
			}
			else if (ConditionString == NotUsed)
			{
				EnumeratedCondition = ItemCondition.Not_used;
			}
			else if (ConditionString == Refurbish)
			{
				EnumeratedCondition = ItemCondition.Refurbished;
			}
			else if (ConditionString == NewCon)
			{
				EnumeratedCondition = ItemCondition.New;
			}

			if (EnumeratedCondition == ItemCondition.NotSet)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Builds a multi-line dump of every field, one "name : value" per line, with the price in
		/// the current culture's currency format.
		/// </summary>
		public string GetDataString()
		{
			string CRLF = "\r\n";
			string M = "" ;
			M = M + "Misc : " + this.Misc		;
			M = M + CRLF;
			M = M + "TagID : " + this.TagID		;
			M = M + CRLF;
			M = M + "SetSuccessfully : " + this.SetSuccessfully.ToString()	;
			M = M + CRLF;
			M = M + "MerchantSKU : " + this.MerchantSKU;
			M = M + CRLF;
			M = M + "ProductID : " + this.ProductID	;
			M = M + CRLF;
			M = M + "CurrentPrice : " + this.CurrentPrice.ToString("C")	;
			M = M + CRLF;
			M = M + "CurrentQuantity : " + this.CurrentQuantity.ToString()	;
			M = M + CRLF;
			M = M + "ListingID : " + this.ListingID	;
			M = M + CRLF;
			M = M + "ProductName : " + this.ProductName	;
			M = M + CRLF;
			M = M + "DateSubmitted : " + this.DateSubmitted.ToLongDateString() ;
			M = M + CRLF;
			M = M + "Condition : " + this.Condition	;

			M = M + CRLF;
			M = M + "EnumeratedCondition  : " + this.EnumeratedCondition.ToString();
			M = M + CRLF;

			return M ;
		}
	}

	/// <summary>
	/// Sort record whose key is chosen by m_SortBy. CompareTo uses the left-hand instance's key, so
	/// items sorted together should share one setting.
	/// </summary>
	public class BasicData : IComparable
	{
		public string Title;
		public decimal Price;
		public string ProductID;
		public SortBy m_SortBy;

		public BasicData()
		{
			Title = "";
			Price = 0;
			ProductID  = "";
			m_SortBy = SortBy.Title;
		}


		public override string ToString()
		{
			string t = "\t";
			string M = "";
			M = M + this.ProductID + t;
			M = M + this.Price.ToString("C") + t;
			M = M + this.Title.Trim();
			return M;
		}

		public int CompareTo(object obj)
		{
            // Null or any other type throws instead of returning a sort order.
            if (!(obj is BasicData))
				throw new InvalidCastException("This object is not of type BasicData");

			BasicData b = (BasicData) obj;
			switch (m_SortBy)
			{
				case SortBy.Title:
					return Title.CompareTo(b.Title);
				case SortBy.Price:
					return Price.CompareTo(b.Price);
				case SortBy.ProductID:
					return ProductID.CompareTo(b.ProductID);
				default:
					return Title.CompareTo(b.Title);
			}
		}
	}
 
}
