/*
 * Drives the carousel through each image source and checks where it comes to rest. Each test
 * starts a Scene from a Data fixture with key=value arguments, sends it text commands and asserts
 * with Data.AssertRest. FileServer serves the fixture's images on a free loopback port and counts
 * requests, so a test can tell a cache hit from a fetch.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

public class LoadingTests {
	/// <summary>Each source, full and through the ring: next and prev one step at a time to the last
	/// item and back, every shown slot at its image and size.</summary>
	[Theory]
	[InlineData(16, "load_type=0")]
	[InlineData(16, "load_type=1")]
	[InlineData(11, "load_type=1")]
	[InlineData(16, "load_from=2", "path=/Resources/", "load_type=0")]
	[InlineData(16, "load_from=2", "path=/Resources/", "load_type=1")]
	[InlineData(16, "load_from=3", "path=file://{data}/covers.bundle", "load_type=0")]
	[InlineData(16, "load_from=3", "path=file://{data}/covers.bundle", "load_type=1")]
	public void Each_source_shows_the_list_in_order_forward_and_back(int count, params string[] args) {
		using (Data data = new Data(count)) {
			Scene scene = data.Start(args);
			// The list goes forward up to index count - 1, then back from count - 2 to item 0, and
			// the rest state is checked after every step.
			for (int i = 1; i < count; i++) {
				scene.Command("next 1");
				Data.AssertRest(scene, count, i);
			}
			for (int i = count - 2; i >= 0; i--) {
				scene.Command("prev 1");
				Data.AssertRest(scene, count, i);
			}
		}
	}

	[Fact]
	public void Dynamic_loading_follows_drags_forward_past_the_ring_and_back() {
		using (Data data = new Data(16)) {
			Scene scene = data.Start("load_from=2", "path=/Resources/", "load_type=1");
			for (int i = 1; i < 16; i++) {
				// A drag from x 1650 to x 500 moves one item forward, and the reverse drag below
				// moves one item back.
				scene.Command("drag 1650 500");
				Data.AssertRest(scene, 16, i);
			}
			for (int i = 14; i >= 0; i--) {
				scene.Command("drag 500 1650");
				Data.AssertRest(scene, 16, i);
			}
			// From item 10, a 500-pixel drag is shorter than a step, so the list springs back and
			// stays at 10.
			scene.Command("next 10");
			scene.Command("drag 500 1000");
			Data.AssertRest(scene, 16, 10);
		}
	}

	/// <summary>A file server on 127.0.0.1 that counts its requests.</summary>
	private class FileServer : IDisposable {
		private HttpListener listener = new HttpListener();
		public int requests = 0;

		public FileServer(string folder, int port) {
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Task.Run(async () => {
				while (listener.IsListening) {
					HttpListenerContext context = await listener.GetContextAsync();
					requests++;
					// The request path is appended to the folder. A missing file gets a 404 with
					// an empty body, and it still adds to requests.
					if (File.Exists(folder + context.Request.Url.AbsolutePath)) {
						byte[] body = File.ReadAllBytes(folder + context.Request.Url.AbsolutePath);
						context.Response.OutputStream.Write(body, 0, body.Length);
					} else {
						context.Response.StatusCode = 404;
					}
					context.Response.Close();
				}
			});
		}

		public void Dispose() {
			listener.Close();
		}
	}

	[Fact]
	public void Web_address_downloads_into_the_cache_reads_it_back_and_fetches_again_for_a_higher_version() {
		using (Data data = new Data(6)) {
			// Binding port 0 makes the system pick a free port, and stopping the probe frees that
			// port for FileServer.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string url = "path=http://127.0.0.1:" + port + "/";
			using (FileServer server = new FileServer(data.path + "/Resources", port)) {
				Data.AssertRest(data.Start("load_from=1", url, "bundle_version=1"), 6, 0, 100);
				Assert.Equal(6, server.requests);
			}
			Assert.Equal(6, Directory.GetFiles(data.path + "/Cache").Length);
			// No server is running here, so this start and the move to item 5 can only work from
			// the six cached files.
			Scene cached = data.Start("load_from=1", url, "bundle_version=1");
			cached.Command("next 5");
			Data.AssertRest(cached, 6, 5);
			File.WriteAllText(data.path + "/Cache/old.png", "");
			using (FileServer server = new FileServer(data.path + "/Resources", port)) {
				// A higher bundle_version fetches all six images again and clears the stray
				// old.png out of the cache.
				Data.AssertRest(data.Start("load_from=1", url, "bundle_version=2"), 6, 0, 100);
				Assert.Equal(6, server.requests);
			}
			Assert.False(File.Exists(data.path + "/Cache/old.png"));
			// An image that fails to download is fetched again at the next start.
			File.Move(data.path + "/Resources/img_03.png", data.path + "/img_03.png");
			using (FileServer server = new FileServer(data.path + "/Resources", port)) {
				data.Start("load_from=1", url, "bundle_version=3");
			}
			File.Move(data.path + "/img_03.png", data.path + "/Resources/img_03.png");
			using (FileServer server = new FileServer(data.path + "/Resources", port)) {
				Data.AssertRest(data.Start("load_from=1", url, "bundle_version=3"), 6, 0, 100);
				// The count is six, not one: after the failed start, every image is fetched again.
				Assert.Equal(6, server.requests);
			}
		}
	}
}
