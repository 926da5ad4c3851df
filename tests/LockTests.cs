/*
 * Checks the lock layer over the carousel: which items start locked, and how unlock, lock and
 * clear change the slots and carry over to the next start. It also checks that taps and warnings
 * follow the lock state. The trailing arguments of Data.AssertRest list the items expected to be
 * locked.
 */
using System.Text.RegularExpressions;
using Xunit;

public class LockTests {
	private static readonly int[] all_but_0 = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };

	[Fact]
	public void The_first_run_unlocks_item_0_only_and_the_next_start_reads_the_locks_back() {
		using (Data data = new Data(12)) {
			Scene scene = data.Start("locked=true");
			Data.AssertRest(scene, 12, 0, 0, all_but_0);
			scene.Command("unlock 2");
			// The unlock of item 2 is stored, so a fresh start shows items 1 and 3 locked among
			// slots 0 to 3.
			Data.AssertRest(data.Start("locked=true"), 12, 0, 0, 1, 3);
		}
	}

	[Fact]
	public void UnLock_and_Lock_change_the_slot_of_their_item_away_from_item_0() {
		using (Data data = new Data(12)) {
			Scene scene = data.Start("locked=true");
			scene.Command("next 5");
			foreach (string command in new[] { "unlock 4", "unlock 6", "unlock 7", "unlock 2", "lock 6" }) {
				scene.Command(command);
			}
			// Around centre 5 the slots hold items 2 to 8. After unlocking 4, 6, 7 and 2 and then
			// locking 6 again, items 3, 5, 6 and 8 are still locked.
			Data.AssertRest(scene, 12, 5, 0, 3, 5, 6, 8);
		}
	}

	[Theory]
	[InlineData("next 1")]
	[InlineData("drag 1650 500")]
	public void Each_item_coming_in_shows_its_own_lock_state_up_to_the_last(string step) {
		using (Data data = new Data(12)) {
			Scene scene = data.Start("locked=true");
			for (int i = 1; i < 11; i++) {
				scene.Command("unlock " + i);
			}
			for (int i = 1; i < 12; i++) {
				scene.Command(step);
				// Items 1 to 10 were unlocked, so only item 11 is expected to be locked as each
				// item comes in.
				Data.AssertRest(scene, 12, i, 0, 11);
			}
		}
	}

	[Fact]
	public void ClearLockInfo_locks_every_item_but_0_on_screen_and_for_the_next_start() {
		using (Data data = new Data(12)) {
			Scene scene = data.Start("locked=true");
			scene.Command("unlock 1");
			scene.Command("unlock 3");
			scene.Command("next 2");
			scene.Command("clear");
			Data.AssertRest(scene, 12, 2, 0, all_but_0);
			Data.AssertRest(data.Start("locked=true"), 12, 0, 0, all_but_0);
		}
	}

	[Fact]
	public void A_tap_on_the_centre_calls_back_only_when_it_is_unlocked() {
		using (Data data = new Data(12)) {
			Scene scene = data.Start("locked=true");
			scene.Command("next 1");
			scene.Command("tap 850 500");
			Assert.Empty(scene.chooser.chosen);
			scene.Command("unlock 1");
			scene.Command("tap 850 500");
			Assert.Equal(new[] { 1 }, scene.chooser.chosen);
		}
	}

	[Fact]
	public void UnLock_with_the_effect_keeps_the_overlay_through_hide_and_show_and_plays_at_the_centre() {
		using (Data data = new Data(12)) {
			Scene scene = data.Start("locked=true");
			scene.Command("next 5");
			scene.Command("unlock 5 effect");
			scene.Command("unlock 3 effect");
			scene.Command("hide");
			scene.Command("show");
			// The lock overlays of items 3 and 5 survive hide and show because their unlock effect
			// has not played yet.
			Assert.Equal("item 5 of 12, progress 0: img_02+lock+dim img_03+lock img_04+lock+dim [img_05+lock] img_06+lock+dim img_07+lock+dim img_08+lock+dim", scene.Status());
			string output = Data.Capture(() => {
				scene.Command("prev 2");
				scene.Command("next 2");
			});
			// Going back two brings item 3 to the centre and going forward two brings item 5, so
			// the effect plays once for each.
			Assert.Equal(2, Regex.Matches(output, "lock effect plays").Count);
			Assert.Equal("item 5 of 12, progress 0: img_02+lock+dim img_03 img_04+lock+dim [img_05] img_06+lock+dim img_07+lock+dim img_08+lock+dim", scene.Status());
		}
	}

	[Fact]
	public void Unlocking_an_unlocked_item_and_locking_a_locked_one_warn() {
		using (Data data = new Data(12)) {
			Scene scene = data.Start("locked=true");
			string log = Data.Capture(() => {
				scene.Command("unlock 0");
				scene.Command("lock 1");
			});
			Assert.Contains("Item with this ID is unlocked some time ago", log);
			Assert.Contains("Item with this ID is locked some time ago", log);
		}
	}
}
