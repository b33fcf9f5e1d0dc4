// Stand-in for Internet Explorer's MSHTML document (the mshtml interop namespace), which does not run here.
// It holds the page written into it, its body and its <input> elements, and a click on the page's submit
// input POSTs the form as a browser does. Only the members that AmazonSigninTest calls.
using System;
using System.Collections;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace mshtml
{
	public interface IHTMLElement
	{
		string innerText { get; }
		string outerHTML { get; }
	}

	public interface IHTMLInputElement
	{
		string name { get; }
		string value { get; set; }
	}

	public interface IHTMLElementCollection : IEnumerable
	{
		object tags(object tagName);
		object item(object name, object index);
	}

	public interface IHTMLDocument2
	{
		IHTMLElementCollection all { get; }
		IHTMLElement body { get; }
		void write(params object[] psarray);
	}

	public class HTMLDocumentClass : IHTMLDocument2
	{
		private string html = "";
		private string action = "";
		private HTMLBodyElement bodyElement = new HTMLBodyElement("");
		private HTMLElementCollection inputs = new HTMLElementCollection(new ArrayList());

		public IHTMLElementCollection all { get { return inputs; } }
		public IHTMLElement body { get { return bodyElement; } }

		public void write(params object[] psarray)
		{
			foreach (object part in psarray)
			{
				html += part;
			}
			Match bodyMatch = Regex.Match(html, "<body\\b.*?(</body>|$)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			bodyElement = new HTMLBodyElement(bodyMatch.Success ? bodyMatch.Value : html);
			action = Attribute(Regex.Match(html, "<form\\b[^>]*>", RegexOptions.IgnoreCase).Value, "action");
			ArrayList list = new ArrayList();
			foreach (Match input in Regex.Matches(html, "<input\\b[^>]*>", RegexOptions.IgnoreCase))
			{
				list.Add(new HTMLInputElementClass(this, Attribute(input.Value, "type"), Attribute(input.Value, "name"), Attribute(input.Value, "value")));
			}
			inputs = new HTMLElementCollection(list);
		}

		private static string Attribute(string tag, string attributeName)
		{
			Match m = Regex.Match(tag, "\\s" + attributeName + "\\s*=\\s*(\"([^\"]*)\"|'([^']*)'|([^\\s>]*))", RegexOptions.IgnoreCase);
			return WebUtility.HtmlDecode(m.Groups[2].Value + m.Groups[3].Value + m.Groups[4].Value);
		}

		// POSTs name=value of every input, as the values are now, to the form's action; the answer becomes the document
		internal void SubmitForm()
		{
			StringBuilder data = new StringBuilder();
			foreach (HTMLInputElementClass input in inputs)
			{
				if (input.name.Length > 0)
				{
					data.Append(data.Length > 0 ? "&" : "").Append(WebUtility.UrlEncode(input.name)).Append('=').Append(WebUtility.UrlEncode(input.value));
				}
			}
			WebClient client = new WebClient();
			client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
			string answer = client.UploadString(action, data.ToString());
			html = "";
			write(answer);
		}
	}

	public class HTMLInputElementClass : IHTMLInputElement
	{
		private HTMLDocumentClass document;
		private string inputType;
		private string inputName;
		private string inputValue;

		internal HTMLInputElementClass(HTMLDocumentClass owner, string type, string name, string value)
		{
			document = owner;
			inputType = type;
			inputName = name;
			inputValue = value;
		}

		public string name { get { return inputName; } }
		public string value { get { return inputValue; } set { inputValue = value; } }

		public void click()
		{
			if (inputType.ToLower() == "submit")
			{
				document.SubmitForm();
			}
		}
	}

	internal class HTMLElementCollection : IHTMLElementCollection
	{
		private ArrayList elements;

		internal HTMLElementCollection(ArrayList list)
		{
			elements = list;
		}

		// the stand-in knows only the page's inputs
		public object tags(object tagName)
		{
			return tagName.ToString().ToLower() == "input" ? this : new HTMLElementCollection(new ArrayList());
		}

		public object item(object name, object index)
		{
			int found = 0;
			foreach (HTMLInputElementClass element in elements)
			{
				if (element.name == name.ToString() && found++ == Convert.ToInt32(index))
				{
					return element;
				}
			}
			return null;
		}

		public IEnumerator GetEnumerator()
		{
			return elements.GetEnumerator();
		}
	}

	internal class HTMLBodyElement : IHTMLElement
	{
		private string html;

		internal HTMLBodyElement(string bodyHTML)
		{
			html = bodyHTML;
		}

		public string outerHTML { get { return html; } }

		// the text a browser shows: white space collapsed, a line a row or block, a tab after each cell
		public string innerText
		{
			get
			{
				string text = Regex.Replace(html, "\\s+", " ");
				text = Regex.Replace(text, "<(/tr|br|/p|/div|/h\\d|/table)\\b[^>]*>", "\r\n", RegexOptions.IgnoreCase);
				text = Regex.Replace(text, "</t[dh]>", "\t", RegexOptions.IgnoreCase);
				return WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", "")).Trim();
			}
		}
	}
}
