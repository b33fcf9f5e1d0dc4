using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AmazonSigninTest;
using mshtml;
using Xunit;

// the program's web requests all go to one proxy at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts stubs/amazon/server.py with its default data on a free port and sends the program's requests to it as http_proxy does.
public class AmazonServer : IDisposable
{
	public readonly string Address;
	readonly List<string> output = new List<string>();
	readonly Process process;

	public AmazonServer()
	{
		// Port 0 lets the OS pick a free port; the listener is stopped so the stub can bind it.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		string root = AppDomain.CurrentDomain.BaseDirectory;
		// Walks up from the test output directory to the directory that holds the stub.
		while (!File.Exists(Path.Combine(root, "stubs/amazon/server.py")))
		{
			root = Path.GetDirectoryName(root.TrimEnd('/'));
		}
		ProcessStartInfo start = new ProcessStartInfo("python3", "-u stubs/amazon/server.py " + port);
		start.WorkingDirectory = root;
		start.UseShellExecute = false;
		start.RedirectStandardOutput = true;
		start.RedirectStandardError = true;
		process = Process.Start(start);
		process.OutputDataReceived += (sender, e) => { lock (output) { output.Add(e.Data); } };
		// Standard error is read and dropped so its pipe can't fill and stall the stub.
		process.ErrorDataReceived += (sender, e) => { };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
		Address = "http://127.0.0.1:" + port;
		// Every WebRequest without its own proxy now reaches the stub, amazon.com addresses
		// included.
		WebRequest.DefaultWebProxy = new WebProxy(Address);
		// Waits up to 100 tries of 100 ms for the stub to accept; after that the SocketException
		// is thrown.
		for (int tries = 0; ; tries++)
		{
			try
			{
				new TcpClient("127.0.0.1", port).Close();
				break;
			}
			catch (SocketException) when (tries < 100)
			{
				Thread.Sleep(100);
			}
		}
	}

	public string Output
	{
		get { lock (output) { return string.Join("\n", output); } }
	}

	public HTMLDocumentClass OpenListings()
	{
		HTMLDocumentClass document = new HTMLDocumentClass();
		document.write(new AmazonProduct.DataGrabber().GetPage(Address + "/open-listings"));
		return document;
	}

	public void Dispose()
	{
		process.Kill();
		process.WaitForExit();
	}
}
