namespace AmazonSigninTest {
	/// <summary>
	/// Both fields start as empty strings, so callers comparing them never meet null.
	/// </summary>
	public class Node {
		public string ID;
		public string Link;
		public Node() {
			ID = "";
			Link = "";
		}
	}
}
