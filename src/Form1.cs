using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using mshtml;

namespace AmazonSigninTest
{
	/// <summary>
	/// The main window: loads the store's open-listings page and adjusts the prices on it.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		public System.Windows.Forms.TextBox textBoxAddress;
		public System.Windows.Forms.Button buttonGo;
		public System.Windows.Forms.TextBox textBoxStoreID;
		public System.Windows.Forms.TextBox textBoxLowestPrice;
		public System.Windows.Forms.TextBox textBoxPriceCut;
		public System.Windows.Forms.TextBox textBoxPriceIfOnlyOneItemIsAvailable;
		public System.Windows.Forms.Button buttonAdjustPrices;
		public System.Windows.Forms.ProgressBar progressBar1;
		public System.Windows.Forms.TextBox textBoxPage;
		public System.Windows.Forms.TextBox textBoxLog;
		public System.Windows.Forms.Timer timer1;
		public AmazonDriver driver = new AmazonDriver();
		public IHTMLDocument2 HTMLDocument;
		private string lastMessage = "";

		public Form1()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.textBoxAddress = new System.Windows.Forms.TextBox();
			this.buttonGo = new System.Windows.Forms.Button();
			this.textBoxStoreID = new System.Windows.Forms.TextBox();
			this.textBoxLowestPrice = new System.Windows.Forms.TextBox();
			this.textBoxPriceCut = new System.Windows.Forms.TextBox();
			this.textBoxPriceIfOnlyOneItemIsAvailable = new System.Windows.Forms.TextBox();
			this.buttonAdjustPrices = new System.Windows.Forms.Button();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.textBoxPage = new System.Windows.Forms.TextBox();
			this.textBoxLog = new System.Windows.Forms.TextBox();
			this.timer1 = new System.Windows.Forms.Timer();
			this.SuspendLayout();
			AddField("Address", this.textBoxAddress, 12, 12, 560);
			this.buttonGo.Location = new System.Drawing.Point(690, 11);
			this.buttonGo.Size = new System.Drawing.Size(80, 23);
			this.buttonGo.Text = "Go";
			this.buttonGo.Click += new System.EventHandler(this.buttonGo_Click);
			AddField("Store ID", this.textBoxStoreID, 12, 44, 180);
			AddField("Lowest Price", this.textBoxLowestPrice, 400, 44, 80);
			AddField("Price Cut", this.textBoxPriceCut, 12, 76, 80);
			AddField("Price If Only One Item Is Available", this.textBoxPriceIfOnlyOneItemIsAvailable, 400, 76, 80);
			this.textBoxLowestPrice.Text = "0";
			this.textBoxPriceCut.Text = "0";
			this.textBoxPriceIfOnlyOneItemIsAvailable.Text = "0";
			this.buttonAdjustPrices.Location = new System.Drawing.Point(12, 108);
			this.buttonAdjustPrices.Size = new System.Drawing.Size(110, 23);
			this.buttonAdjustPrices.Text = "Adjust Prices";
			this.buttonAdjustPrices.Enabled = false;
			this.buttonAdjustPrices.Click += new System.EventHandler(this.buttonAdjustPrices_Click);
			this.progressBar1.Location = new System.Drawing.Point(130, 108);
			this.progressBar1.Size = new System.Drawing.Size(640, 23);
			this.textBoxPage.Location = new System.Drawing.Point(12, 140);
			this.textBoxPage.Size = new System.Drawing.Size(758, 150);
			this.textBoxLog.Location = new System.Drawing.Point(12, 296);
			this.textBoxLog.Size = new System.Drawing.Size(758, 254);
			foreach (TextBox box in new TextBox[] {this.textBoxPage, this.textBoxLog})
			{
				box.Multiline = true;
				box.ReadOnly = true;
				box.ScrollBars = System.Windows.Forms.ScrollBars.Both;
				box.WordWrap = false;
				this.Controls.Add(box);
			}
			this.Controls.Add(this.buttonGo);
			this.Controls.Add(this.buttonAdjustPrices);
			this.Controls.Add(this.progressBar1);
			this.timer1.Interval = 10;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			this.ClientSize = new System.Drawing.Size(782, 562);
			this.Text = "AmazonSigninTest";
			this.ResumeLayout(false);
		}

		private void AddField(string caption, TextBox box, int left, int top, int width)
		{
			Label label = new Label();
			label.Text = caption;
			label.Location = new System.Drawing.Point(left, top + 3);
			// Labels in the left column are 110 wide and the others 200 to fit longer captions;
			// the box starts at the label's right edge.
			label.Size = new System.Drawing.Size(left == 12 ? 110 : 200, 20);
			box.Location = new System.Drawing.Point(label.Right, top);
			box.Size = new System.Drawing.Size(width, 20);
			this.Controls.Add(label);
			this.Controls.Add(box);
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new Form1());
		}

		private void buttonGo_Click(object sender, System.EventArgs e)
		{
			try
			{
				string page = new AmazonProduct.DataGrabber().GetPage(this.textBoxAddress.Text.Trim());
				// The page goes into an mshtml document so the driver can edit its form in place
				// and body.innerText can show it as text.
				HTMLDocumentClass document = new HTMLDocumentClass();
				document.write(page);
				this.HTMLDocument = document;
				this.textBoxPage.Text = this.HTMLDocument.body.innerText;
				// Follows driver.finished so that pressing Go during a run leaves Adjust Prices
				// off until timer1 sees that run end.
				this.buttonAdjustPrices.Enabled = driver.finished;
			}
			catch (Exception ex)
			{
				this.textBoxLog.AppendText(ex.Message + "\r\n");
			}
		}

		private void buttonAdjustPrices_Click(object sender, System.EventArgs e)
		{
			try
			{
				driver.Initialize("", this.textBoxStoreID.Text.Trim(),
					Convert.ToDecimal(this.textBoxPriceIfOnlyOneItemIsAvailable.Text),
					Convert.ToDecimal(this.textBoxLowestPrice.Text),
					Convert.ToDecimal(this.textBoxPriceCut.Text),
					this.HTMLDocument, this.progressBar1);
			}
			catch (FormatException ex)
			{
				this.textBoxLog.AppendText(ex.Message + "\r\n");
				return;
			}
			// Reset before the thread starts, so the first tick can't see the previous run's
			// finished and stop timer1 at once.
			driver.finished = false;
			// Cleared so the first message of this run is logged even when it matches the last one
			// of the previous run.
			lastMessage = "";
			this.buttonAdjustPrices.Enabled = false;
			// AdustPrices runs off the UI thread; the form follows it only by polling Message and
			// finished every 10 ms.
			Thread xThread = new Thread(new ThreadStart(driver.AdustPrices));
			xThread.IsBackground = true;
			xThread.Start();
			this.timer1.Start();
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			string message = driver.Message;
			// Each message is logged once although the timer reads it many times; an empty one
			// means nothing to report.
			if (message != "" && message != lastMessage)
			{
				this.textBoxLog.AppendText(message);
			}
			lastMessage = message;
			if (driver.finished)
			{
				this.timer1.Stop();
				this.textBoxPage.Text = this.HTMLDocument.body.innerText;
				this.buttonAdjustPrices.Enabled = true;
			}
		}
	}
}
