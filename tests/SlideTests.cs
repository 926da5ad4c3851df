/*
 * Checks how the carousel moves: next and prev by a count, clamped at both ends, along with drags,
 * taps, hide and show, and a slide that refuses other commands until it ends.
 */
using UnityEngine;
using System.Linq;
using Xunit;

public class SlideTests {
	[Fact]
	public void Next_and_prev_slide_by_their_count_and_stop_at_both_ends() {
		using (Data data = new Data(12)) {
			Scene scene = data.Start();
			scene.Command("next 1");
			Data.AssertRest(scene, 12, 1);
			scene.Command("next 3");
			Data.AssertRest(scene, 12, 4);
			scene.Command("prev 2");
			Data.AssertRest(scene, 12, 2);
			scene.Command("next 99");
			// With 12 items, next 99 stops at the last index, 11, and prev 99 below stops at 0.
			Data.AssertRest(scene, 12, 11);
			scene.Command("prev 99");
			Data.AssertRest(scene, 12, 0);
		}
	}

	[Fact]
	public void A_drag_of_a_step_or_more_slides_and_a_shorter_one_springs_back() {
		using (Data data = new Data(12)) {
			Scene scene = data.Start();
			scene.Command("next 2");
			scene.Command("drag 1650 500");
			Data.AssertRest(scene, 12, 3);
			scene.Command("drag 500 1650");
			Data.AssertRest(scene, 12, 2);
			// A 900-pixel drag is shorter than a step, so the list springs back to item 2.
			scene.Command("drag 1200 300");
			Data.AssertRest(scene, 12, 2);
			// At rest around centre 2, two slots sit left at -2.6 and -2.4, the centre is at 0,
			// and three slots sit right at 2.4, 2.6 and 2.8.
			Assert.Equal(new float[] { -2.6f, -2.4f, 0, 2.4f, 2.6f, 2.8f }, scene.Shown().ConvertAll(slot => (float)System.Math.Round(slot.position.x, 4)));
		}
	}

	[Fact]
	public void A_tap_slides_a_side_slot_to_the_centre_and_calls_back_on_the_centre_inside_the_band_only() {
		using (Data data = new Data(12)) {
			Scene scene = data.Start();
			scene.Command("next 5");
			// From centre 5, a tap at x 1500 brings item 7 to the centre, and a tap at x 200 then
			// brings item 4.
			scene.Command("tap 1500 500");
			Data.AssertRest(scene, 12, 7);
			scene.Command("tap 200 500");
			Data.AssertRest(scene, 12, 4);
			scene.Command("tap 850 250");
			scene.Command("tap 850 950");
			Assert.Empty(scene.chooser.chosen);
			scene.Command("tap 850 500");
			Assert.Equal(new[] { 4 }, scene.chooser.chosen);
			Data.AssertRest(scene, 12, 4);
		}
	}

	[Fact]
	public void Hide_turns_every_slot_off_and_show_brings_the_same_picture_back() {
		using (Data data = new Data(12)) {
			Scene scene = data.Start();
			scene.Command("next 5");
			scene.Command("hide");
			Assert.All(scene.coverflow.container.Cast<Transform>(), slot => Assert.False(slot.gameObject.active));
			scene.Command("show");
			Data.AssertRest(scene, 12, 5);
		}
	}

	[Fact]
	public void A_slide_started_with_the_pointer_outside_the_band_refuses_another_slide_and_hide_until_it_ends() {
		using (Data data = new Data(12)) {
			Scene scene = data.Start();
			scene.coverflow.StartNextSlide(3);
			// One 0.02-second frame leaves the three-step slide still running, so next 1 is
			// refused and the list rests at 3.
			Engine.RunFrame(0.02f);
			scene.Command("next 1");
			Data.AssertRest(scene, 12, 3);
			scene.coverflow.StartPreviewSlide(2);
			Engine.RunFrame(0.02f);
			scene.Command("hide");
			Data.AssertRest(scene, 12, 1);
		}
	}
}
