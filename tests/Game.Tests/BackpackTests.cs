/*
 * Exercises the backpack, equipment, split, break-up and refit panels by driving a GameSession
 * with commands: "wait" for seconds, "click" a button or a panel method with arguments, "drag" one
 * slot onto another, and "set" a widget's value. Each test starts a continued game from saved key
 * values, where an item entry lists name, count, a third field and fitted parts, and Game also
 * opens the equipment panel. Results are read back as slot strings, UI text, stats on g.People, or
 * the string Run returns, which starts with "not interactable" for a disabled button. The
 * character has two backpack slots, and a worn knapsack makes them six.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The backpack, the equipment panel, splitting, breaking up and refitting.</summary>
    public class BackpackTests
    {
        /// <summary>
        /// Panel path prefixes. A prefix plus a child name makes a button path; a prefix, a space
        /// and a method name calls that method on the panel, with any further words as its
        /// arguments.
        /// </summary>
        const string B = "Canvas/BackpackPanel/", E = "Canvas/EquipmentPanel/", S = "Canvas/SplitPanel/", U = "Canvas/BreakUpPanel/", R = "Canvas/RemoldingWeaponsPanel/";
        /// <summary>
        /// Save entry that wears a knapsack in equipment slot 5, opening four backpack slots beyond
        /// the character's two.
        /// </summary>
        static readonly (string, object) Knapsack = ("KEY_EQUIPMENT_5", "Knapsack,1,1,");

        static UI_BackpackPanel Panel { get { return UI_GameCanvas.controller.BackpackPanel; } }

        /// <summary>A continued game with these saved values, the equipment and backpack panels open.</summary>
        static GameSession Game(params (string, object)[] save)
        {
            var g = new GameSession(save: GameSession.Saved(save));
            g.Run("wait 0.1", "click " + E + " OnOpenEquipmentPanel");
            return g;
        }

        static string Slot(Item item)
        {
            // An occupied slot reads as its object's ID and the count label, so a stack of 15 wood
            // gives "Wood,15"; an empty slot reads "locked" when locked and "" otherwise, so
            // locked and free slots can be told apart.
            return item.resourceObj == null ? (item.IsLock() ? "locked" : "") : item.resourceObj.GetComponent<BaseObject>().ID + "," + item.countTxt.text;
        }

        static string At(int i) { return Slot(Panel.items[i]); }

        static void Select(GameSession g, int i, string button = null)
        {
            // Selection goes through the panel's OnItemClick with the slot's path as argument; the
            // optional button (useBtn, splitBtn, breakBtn, refitBtn) then acts on that selection.
            g.Run("click " + B + " OnItemClick " + B + "Item" + i);
            if (button != null) g.Run("click " + B + button);
        }

        [Fact]
        public void UsingItemsFeedsHealsAndEquipsAndLongClickTellsWhatTheyDo()
        {
            // Six items fill all six slots the knapsack opens; the stats start at 50 so the gains
            // show, and status 4 is the one the bandage clears below.
            var g = Game(("KEY_HP", 50f), ("KEY_SATIETY", 50f), ("KEY_THIRSTY", 50f), ("KEY_ADDITIONAL_STATUS", 4), Knapsack,
                ("KEY_BACKPACK_0", "Can,1,1,"), ("KEY_BACKPACK_1", "RawMeat,1,1,"), ("KEY_BACKPACK_2", "Bandage,2,1,"),
                ("KEY_BACKPACK_3", "Cap,1,1,"), ("KEY_BACKPACK_4", "Pistol,1,1,Compensator"), ("KEY_BACKPACK_5", "RedDot,1,1,"));
            string[] infos = { "Satiety:20 | Thirsty:5", "Need to be cooked", "HP:20 | Relieve Statue:Hemorrhage", "Defense:2 | Warm:5 | Sight Distance:1", "Attack:33 | Interval:1 | Distance:10", "Attack:5%" };
            for (int i = 0; i < infos.Length; i++)
            {
                g.Run("click " + B + " OnItemLongClick " + B + "Item" + i);
                Assert.StartsWith(infos[i], g.Text(B + "itemInfoObj/itemInfoTxt"));
            }

            Select(g, 0, "useBtn"); // the last can of a full backpack: its empty can takes the freed slot
            Assert.Equal("EmptyCan,1", At(0));
            // 50 + 20 satiety and 50 + 5 thirst, the values in the can's info line.
            Assert.Equal(70, g.People.satiety, 0);
            Assert.Equal(55, g.People.thirsty, 0);
            Select(g, 1, "useBtn");
            Assert.Equal("RawMeat,1", At(1));
            Assert.Equal(70, g.People.satiety, 0);
            Assert.StartsWith("Need to be cooked", g.Text(B + "itemInfoObj/itemInfoTxt"));
            Select(g, 2, "useBtn");
            Assert.Equal("Bandage,1", At(2));
            Assert.Equal(70, g.People.HP, 0);
            Assert.Equal(0, (int)g.People.additionalStatus);

            // Wearable items are equipped and free their slots; the pistol takes its fitted
            // Compensator with it to the second weapon slot.
            Select(g, 3, "useBtn");
            Select(g, 4, "useBtn");
            Assert.Equal(new[] { "", "" }, new[] { At(3), At(4) });
            Assert.Equal("Cap,1", Slot(g.Get<Item>(E + "HatItem")));
            Assert.Equal("Compensator", g.Get<Item>(E + "SecondWeapon").partObjIDStr);
            Assert.Equal(new[] { "53", "12" }, new[] { g.Text(E + "attackTxt"), g.Text(E + "defenseTxt") });
        }

        [Fact]
        public void DraggingMovesSwapsMergesAndEquipsOnlyMatchingSlots()
        {
            var g = Game(Knapsack, ("KEY_BACKPACK_0", "Wood,15,1,"), ("KEY_BACKPACK_1", "Wood,10,1,"), ("KEY_BACKPACK_2", "Iron,20,1,"),
                ("KEY_BACKPACK_3", "Cap,1,1,"), ("KEY_BACKPACK_5", "Wood,8,1,"));
            Select(g, 3);
            g.Run("drag " + B + "Item1 " + B + "Item0", "drag " + B + "Item2 " + B + "Item4", "drag " + B + "Item4 " + B + "Item1",
                "drag " + B + "Item0 " + E + "HatItem", "drag " + B + "Item3 " + E + "HatItem", "drag " + E + "HatItem " + B + "Item0");
            // The drags in order: 10 wood onto 15 tops slot 0 up to the stack limit of 20 and
            // leaves 5; iron moves to empty slot 4; iron dropped on the 5 wood swaps them; wood
            // onto the hat slot is refused; the cap is equipped; and the cap dropped on the full
            // wood stack stays on.
            Assert.Equal(new[] { "Wood,20", "Iron,20", "", "", "Wood,5", "Wood,8" }, Enumerable.Range(0, 6).Select(At));
            Assert.Equal("Cap,1", Slot(g.Get<Item>(E + "HatItem")));
            Assert.Equal("12", g.Text(E + "defenseTxt"));
            Assert.StartsWith("not interactable", g.Run("click " + B + "useBtn")); // the selected cap was dragged away

            // 53 in the backpack + cap + knapsack against 50: walking takes 55 * 3 / 50 = 3.3 times as long
            Assert.Equal("55.0/50", g.Text(B + "weightTxt"));
            g.Run("click World/Forest OnMapClick");
            float distance = Vector3.Distance(g.People.transform.position, Host.Shell.Find("World/Forest").transform.position);
            // The estimate is the distance divided by 0.5, stretched by the 3.3 above and
            // formatted by the time controller.
            Assert.Equal("Estimated time of arrival:" + TimeController.Instance.ToFormatTime(distance / 0.5f * 3.3f), g.Text("Canvas/MapExplainPanel/arrivalTimeTxt"));
        }

        [Fact]
        public void SplittingKeepsOneToAllButOneAndNeedsAFreeSlot()
        {
            var g = Game(("KEY_BACKPACK_0", "Wood,7,1,"));
            Select(g, 0, "splitBtn");
            var count = g.Get<InputField>(S + "countInputTxt");
            Assert.Equal("3", count.text);
            // Adding 10 stops at 6, since the split must leave at least one in the source stack,
            // and the add button then turns off.
            g.Run("click " + S + " OnChangeCount 10");
            Assert.Equal("6", count.text);
            Assert.False(g.Get<Button>(S + "addCountBtn").interactable);
            // Text that is not a number falls back to 1, the lowest count, which turns the reduce
            // button off.
            g.Run("set " + S + "countInputTxt x", "click " + S + " OnChangeCountTxt");
            Assert.Equal("1", count.text);
            Assert.False(g.Get<Button>(S + "reduceCountBtn").interactable);
            g.Run("click " + S + "addCountBtn", "click " + S + "splitBtn");
            Assert.Equal(new[] { "Wood,5", "Wood,2" }, new[] { At(0), At(1) });
            Assert.False(g.Active("Canvas/SplitPanel"));

            g.Run("click " + B + "splitBtn"); // both slots are taken now
            // With no free slot the split button is off, and calling OnSplitClick directly moves
            // nothing; slot 2 stays locked.
            Assert.StartsWith("not interactable", g.Run("click " + S + "splitBtn"));
            g.Run("click " + S + " OnSplitClick");
            Assert.Equal(new[] { "Wood,5", "Wood,2", "locked" }, new[] { At(0), At(1), At(2) });
        }

        [Fact]
        public void EquipmentPanelShowsStatsAndAKnapsackAddsSlotsThatAreGivenBackWhenTakenOff()
        {
            var g = Game(("KEY_GOODEVIL", 7), ("KEY_EQUIPMENT_0", "Cap,1,1,"), ("KEY_WEAPON_2", "Knife,1,1,"),
                ("KEY_BACKPACK_0", "Knapsack,1,1,"), ("KEY_BACKPACK_1", "Can,2,1,"));
            Assert.Equal(new[] { "Ann", "35", "12", "5", "7" }, new[] { "nameTxt", "attackTxt", "defenseTxt", "moveSpeedTxt", "goodEvilTxt" }.Select(t => g.Text(E + t)));
            g.Run("click " + E + " ShowItemInfo " + E + "HatItem");
            Assert.Equal("Defense:2 | Warm:5 | Sight Distance:1 | ", g.Text(E + "itemInfoObj/itemInfoTxt"));

            Select(g, 0, "useBtn");
            // Using the knapsack from slot 0 equips it: slots 0 to 5 open, six in all, and slot 6
            // is locked.
            Assert.Equal(new[] { "", "Can,2", "", "", "", "", "locked" }, Enumerable.Range(0, 7).Select(At));
            g.Run("drag " + B + "Item1 " + B + "Item5");
            Select(g, 5);
            // Taking the knapsack off drops the backpack to two slots, so the cans left in slot 5
            // go to the found panel as superfluous items and slot 5 reads locked.
            g.Run("drag " + E + "KnapsackItem " + B + "Item0");
            Assert.Equal(new[] { "Knapsack,1", "", "locked", "locked" }, new[] { At(0), At(1), At(2), At(5) });
            Assert.Equal("Superfluous items", g.Text("Canvas/ToBeFoundPanel/foundFromNameTxt"));
            Assert.StartsWith("not interactable", g.Run("click " + B + "useBtn")); // the selected slot is locked now
            g.Run("click Canvas/ToBeFoundPanel OnCollectAll2Backpack");
            Assert.Equal(new[] { "Knapsack,1", "Can,2", "locked" }, new[] { At(0), At(1), At(5) });
        }

        [Fact]
        public void BreakingUpGivesMaterialsByBatchAndHalfWhenWorn()
        {
            var g = Game(Knapsack, ("KEY_FATIGUE", 0f), ("KEY_BACKPACK_0", "OldRadio,5,1,"), ("KEY_BACKPACK_1", "OldRadio,5,0.1,"));
            Select(g, 0, "breakBtn");
            Assert.Equal("2", g.Text(U + "breakCountTxt"));
            // Counts move by batches of two: one step up from 2 gives 4, the most that 5 radios
            // allow, so the add button turns off.
            g.Run("click " + U + " OnChangeBreakCount 1");
            Assert.Equal(new[] { "4", "02:00" }, new[] { g.Text(U + "breakCountTxt"), g.Text(U + "breakUseTimeTxt") });
            Assert.False(g.Get<Button>(U + "addCountBtn").interactable);
            g.Run("click " + U + " OnBreakUpClick");
            Assert.Equal(8, Time.timeScale);
            g.Run("wait 4");
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(new[] { "Iron,4", "Cloth,2" }, g.Get<UI_BreakUpPanel>(U).breakResoultItems.Take(2).Select(Slot));
            Assert.False(g.Active(U + "breakResultPanel/breakAHalfObj"));
            Assert.InRange(g.People.fatigue, 2.5f, 3.5f); // 20 s of breaking: 2, and 0.9 from the time passing
            g.Run("click " + U + " OnCollectAll2Backpack", "click " + U + " OnCloseBreakResultClick");
            Assert.Equal(new[] { "OldRadio,1", "OldRadio,5", "Iron,4", "Cloth,2" }, Enumerable.Range(0, 4).Select(At));

            Select(g, 1, "breakBtn");
            g.Run("click " + U + " OnBreakUpClick", "wait 2.5");
            // One batch of worn radios gives Iron 1 and Cloth 1, against Iron 2 and Cloth 1 per
            // batch of intact ones above, and the half notice shows.
            Assert.Equal(new[] { "Iron,1", "Cloth,1" }, g.Get<UI_BreakUpPanel>(U).breakResoultItems.Take(2).Select(Slot));
            Assert.True(g.Active(U + "breakResultPanel/breakAHalfObj"));
            g.Run("click " + U + " OnCloseBreakResultClick");

            Select(g, 1, "breakBtn");
            g.Run("click " + U + " OnBreakUpClick", "wait 0.5", "click " + U + " OnStopBreakUpClick", "wait 2");
            Assert.Equal(1, Time.timeScale);
            Assert.False(g.Active(U));
            // Slots 1 to 4: the worn stack is down only by the batch broken earlier, and neither
            // the closed result nor the stopped break-up added anything.
            Assert.Equal(new[] { "OldRadio,3", "Iron,4", "Cloth,2", "" }, Enumerable.Range(1, 4).Select(At));
        }

        [Fact]
        public void RefittingPutsPartsIntoTheirSlotsAndTheWeaponBackWithThem()
        {
            var g = Game(Knapsack, ("KEY_BACKPACK_0", "Pistol,1,1,Compensator"), ("KEY_BACKPACK_1", "RedDot,1,1,"),
                ("KEY_BACKPACK_2", "ExtendedClip,1,1,"), ("KEY_BACKPACK_3", "Wood,1,1,"));
            // Opening refit takes the pistol out of slot 0 and shows only the part slots it has,
            // with its fitted Compensator in slot 3.
            Select(g, 0, "refitBtn");
            Assert.Equal(new[] { true, false, true, true }, Enumerable.Range(0, 4).Select(i => g.Active(R + "PartSlot" + i)));
            Assert.Equal("Compensator,1", Slot(g.Get<Item>(R + "PartSlot3/PartItem")));
            Assert.Equal("", At(0));
            // Red dot and clip go into their slots; wood dropped on the occupied slot 3 is refused
            // and stays in the backpack.
            g.Run("drag " + B + "Item1 " + R + "PartSlot0/PartItem", "drag " + B + "Item2 " + R + "PartSlot2/PartItem", "drag " + B + "Item3 " + R + "PartSlot3/PartItem");
            Assert.Equal("Wood,1", At(3));
            g.Run("click " + R + " OnRefitWeaponPartClick");
            Assert.False(g.Active(R));
            // Refitting returns the pistol to slot 0 with its parts in part-slot order (0, 2, 3)
            // joined by "=", and its weapon data includes them.
            Assert.Equal("Pistol,1", At(0));
            Assert.Equal("RedDot=ExtendedClip=Compensator", Panel.items[0].partObjIDStr);
            Assert.Equal("Attack:34.5\nInterval:0.9\nDistance:11\nSight:10%", Panel.items[0].resourceObj.GetComponent<Weapon>().GetWeaponData(Panel.items[0].partObjIDStr));

            Select(g, 0, "refitBtn"); // fitted parts come back in the slots of their types
            Assert.Equal(new[] { "RedDot,1", "locked", "ExtendedClip,1", "Compensator,1" }, Enumerable.Range(0, 4).Select(i => Slot(g.Get<Item>(R + "PartSlot" + i + "/PartItem"))));
        }

        [Fact]
        public void BackpackTopsUpStacksFirstAndTakesOnlyFromWhatItHolds()
        {
            var g = Game(("KEY_BACKPACK_0", "Wood,18,1,"), ("KEY_BACKPACK_3", "Wood,5,1,"));
            Assert.Equal("Superfluous items", g.Text("Canvas/ToBeFoundPanel/foundFromNameTxt")); // slot 3 is beyond the two of the character
            var bom = BaseObjectManager.Instance;
            // Putting 25 wood tops slot 0 from 18 up to 20, fills slot 1 with 20 and returns the 3
            // that found no room; slot 2 stays locked.
            Assert.Equal(3, Panel.PutBackpackItem(null, 25, bom.GetResourceByName("Wood")));
            Assert.Equal(new[] { "Wood,20", "Wood,20", "locked" }, new[] { At(0), At(1), At(2) });
            Assert.Equal(1, Panel.PutBackpackItem(null, 1, bom.GetResourceByName("Knife")));
            Assert.False(Panel.IsHaveNullItem());

            // 40 wood are held, so 41 is refused; passing false only checks and takes nothing, as
            // the unchanged count shows.
            Assert.False(Panel.IsHaveTheResource("Wood", 41));
            Assert.True(Panel.IsHaveTheResource("Wood", 25, false));
            Assert.Equal(40, g.Count("Wood"));
            Assert.True(Panel.IsHaveTheResource("Wood", 25)); // from the last slot first
            // Taking 25 emptied slot 1 (20) and took 5 from slot 0, leaving 15, so a request for
            // 16 then fails.
            Assert.Equal(new[] { "Wood,15", "" }, new[] { At(0), At(1) });
            Assert.False(Panel.ConsumeResourceByName("Wood", 16));

            // The amulet goes to the freed slot 1; the check that finds it leaves none counted
            // afterwards.
            Assert.False(Panel.IsHaveResurrectionObject());
            Panel.PutBackpackItem(null, 1, bom.GetResourceByName("Amulet"));
            Assert.True(Panel.IsHaveResurrectionObject());
            Assert.Equal(0, g.Count("Amulet"));

            Panel.RemoveAllResources();
            Assert.Equal(new[] { "", "", "locked" }, new[] { At(0), At(1), At(2) });
        }
    }
}
