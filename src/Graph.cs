using System.Collections;

namespace AmazonSigninTest {
	public class Graph {
		public ArrayList NodeCollection;
		public Graph() {
			NodeCollection = new ArrayList();
		}
		public void AddNode(Node NewNode) {
			NodeCollection.Add(NewNode);
		}
		public void AddNode(string ID, string Link) {
			Node aNewNode = new Node();
			aNewNode.ID = ID;
			aNewNode.Link = Link;
			NodeCollection.Add(aNewNode);
		}
		/// <summary>
		/// Returns the first node with a matching ID, or a new empty Node rather than null when
		/// none matches.
		/// </summary>
		public Node GetNodeByID(string ID) {
			for (int i=0; i<NodeCollection.Count; i++) {
				Node aNode = (Node)NodeCollection[i];
				if (aNode.ID == ID) {
					return aNode;
				}
			}
			return new Node();
		}
	}
}
