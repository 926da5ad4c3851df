/*
 * Checks the starting picture: with six items, item 0 sits at the centre and the next three sit to
 * its right. Without the image list file, the scene logs that the file is missing and reports no
 * items.
 */
using System.IO;
using Xunit;

public class StartTests {
	[Fact]
	public void Start_shows_item_0_in_the_centre_and_the_next_three_to_its_right() {
		using (Data data = new Data(6)) {
			Data.AssertRest(data.Start(), 6, 0);
		}
	}

	[Fact]
	public void Start_without_an_image_list_logs_it_and_shows_no_slot() {
		using (Data data = new Data(6)) {
			File.Delete(data.path + "/Resources/coverflow_images_info.xml");
			Scene scene = null;
			string log = Data.Capture(() => scene = data.Start());
			Assert.Contains("Not find file \"coverflow_images_info\" in Resources folder", log);
			Assert.Equal("item 0 of 0, progress 0:", scene.Status());
		}
	}
}
