using System;
using System.Collections;

namespace AmazonSigninTest {
	/// <summary>
	/// Products is a snapshot of ProductArray. Call SetProducts after Add before looking anything
	/// up by TempID.
	/// </summary>
	public class AmazonProductGroup {
		public ArrayList ProductArray;
		public AmazonProduct[] Products;
		public AmazonProductGroup() {
			Clear();
		}
		public void Clear() {
			ProductArray = new ArrayList();
			Products = new AmazonProduct[0];
		}
		public void Add(AmazonProduct NewProduct) {
			ProductArray.Add(NewProduct);
		}
		public void SetProducts() {
			Products = new AmazonProduct[ProductArray.Count];
			for(int i=0; i< ProductArray.Count; i++) {
				Products[i] = (AmazonProduct)ProductArray[i];
			}
		}
		/// <summary>
		/// The first match on trimmed TempID wins. With no match, it returns a new product whose
		/// TempID is "unassigned" rather than null.
		/// </summary>
		public AmazonProduct GetProductFromTempID(string TempID) {
			AmazonProduct result = new AmazonProduct();
			result.TempID="unassigned";
			for(int i=0; i<Products.Length; i++) {
				if(Products[i].TempID.Trim() == TempID.Trim()) {
					result = Products[i];
					i = Products.Length;
				}
			}
			return result;
		}
	}
}
