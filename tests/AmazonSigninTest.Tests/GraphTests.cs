using AmazonSigninTest;
using Xunit;

public class GraphTests
{
	[Fact]
	public void GetNodeByIDFindsTheNodeOrGivesAnEmptyOne()
	{
		Graph graph = new Graph();
		graph.AddNode("a", "http://a/");
		graph.AddNode("b", "http://b/");
		Assert.Equal("http://b/", graph.GetNodeByID("b").Link);
		// An unknown ID gives a node with an empty ID, not null.
		Assert.Equal("", graph.GetNodeByID("c").ID);
	}
}
