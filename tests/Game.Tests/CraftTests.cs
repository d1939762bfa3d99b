/*
 * Drives GameSession through command strings to test the work panel's crafting, the supply point's
 * ad awards and their countdowns, in-app purchases, sleeping and the editor's data exports. Each
 * test checks what the player would see, such as panel texts, slot contents and prompts, together
 * with the character's fatigue and Time.timeScale, which changes while a long action or a purchase
 * runs and is checked back at 1 once it ends. A purchase only succeeds after
 * NativePlugin.PayNextPurchase, and the export test reads and edits the text files written to the
 * Output folder under Application.dataPath.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Crafting, supply by ad, purchase, sleep and the editor exports.</summary>
    public class CraftTests
    {
        /// <summary>
        /// Prefix for commands that call a WorkPanel method by name, followed by its arguments.
        /// </summary>
        const string Work = "click Canvas/WorkPanel ";

        static GameSession Continue(params (string, object)[] save)
        {
            return new GameSession(save: GameSession.Saved(save));
        }

        static string Slot(GameSession game, string path)
        {
            var item = game.Get<Item>(path);
            // Uses the object's name, unlike the backpack tests' ID, and gives null rather than ""
            // for an empty slot.
            return item.resourceObj == null ? null : item.resourceObj.name + "," + item.countTxt.text;
        }

        [Fact]
        public void CraftingSteakTakesItsNeedsGivesTheBottleBackAndWaitsToBeTaken()
        {
            var game = Continue(("KEY_EQUIPMENT_5", "Knapsack,1,1,"), ("KEY_BACKPACK_0", "RawMeat,2,1,"), ("KEY_BACKPACK_1", "Water,2,1,"));
            // Food type 0, its first recipe, and one step up in count to two batches.
            game.Run(Work + "OnOpenWorkPanel", Work + "OnMakeTypeClick 0", Work + "OnItemClick Canvas/WorkPanel/FoodPanel/Food0", Work + "OnChangeCount 1");
            // the Chef's cooking doubles the output
            Assert.Equal("Need: Raw Meat x 2,Water x 2 | Produce:Steak x 4", game.Text("Canvas/WorkPanel/needResourcesTxt"));
            // ten batches of two fill the stack of twenty
            game.Run(Work + "OnChangeCount 20");
            Assert.Equal("10", game.Get<InputField>("Canvas/WorkPanel/makeCountIF").text);
            // Down 8 from 10 to 2, then the reduce button to 1 batch: one raw meat and one water
            // in, two steaks out.
            game.Run(Work + "OnChangeCount -8");
            game.Run("click Canvas/WorkPanel/reduceCountBtn", "click Canvas/WorkPanel/makeBtn", "wait 0.5");
            // Half a second in, crafting still runs time ten times faster; a second later it is
            // done and normal speed is back.
            Assert.Equal(10, Time.timeScale);
            game.Run("wait 1");
            Assert.Equal(1, Time.timeScale);
            Assert.InRange(game.People.fatigue, 1, 1.7f);
            Assert.Equal("Steak,2", Slot(game, "Canvas/WorkPanel/makeItemResult"));
            Assert.Equal(new[] { "RawMeat,1", "Water,1", "EmptyBottle,1" }, game.Backpack());

            game.Run(Work + "OnCloseWorkPanel");
            // Closing with an untaken result is refused with a prompt; once the result is dragged
            // into the backpack, the panel closes.
            Assert.True(game.Active("Canvas/WorkPanel/noCloseResultPrompt"));
            game.Run("drag Canvas/WorkPanel/makeItemResult Canvas/BackpackPanel/Item3", Work + "OnCloseWorkPanel");
            Assert.False(game.Active("Canvas/WorkPanel"));
            Assert.Equal(2, game.Count("Steak"));
        }

        [Fact]
        public void MissingNeedsDisableMakeAndTheSpecialObjectIsTakenWithTheOtherNeeds()
        {
            var game = Continue(("KEY_EQUIPMENT_5", "Knapsack,1,1,"), ("KEY_BACKPACK_0", "Cloth,4,1,"), ("KEY_BACKPACK_1", "Elixir,1,1,"));
            game.Run(Work + "OnOpenWorkPanel", Work + "OnMakeTypeClick 2", Work + "OnItemClick Canvas/WorkPanel/WeaponPanel/Weapon0");
            Assert.Equal("Need: <color=#E8C85C>Iron x 2</color> | Produce:Knife x 1", game.Text("Canvas/WorkPanel/needResourcesTxt"));
            // a knife does not stack: no count to change
            Assert.False(game.Get<Button>("Canvas/WorkPanel/addCountBtn").interactable);
            Assert.Equal("not interactable: Canvas/WorkPanel/makeBtn", game.Run("click Canvas/WorkPanel/makeBtn"));
            Assert.Equal(new[] { "Cloth,4", "Elixir,1" }, game.Backpack());
            // Recipe buttons have no click handler of their own; choosing one goes through the
            // panel's OnItemClick, as above.
            Assert.Equal("nothing happens: Canvas/WorkPanel/WeaponPanel/Weapon0 has no On Click", game.Run("click Canvas/WorkPanel/WeaponPanel/Weapon0"));

            game.Run(Work + "OnMakeTypeClick 3", Work + "OnItemClick Canvas/WorkPanel/MedicinePanel/Medicine0", Work + "OnChangeCount 1");
            // two bandages need two elixirs
            Assert.Equal("Need: <color=#E8C85C>Elixir</color>,Cloth x 4 | Produce:Bandage x 2", game.Text("Canvas/WorkPanel/needResourcesTxt"));
            Assert.False(game.Get<Button>("Canvas/WorkPanel/makeBtn").interactable);

            // Back to one batch; making stopped 0.2 s in produces nothing, takes nothing and
            // restores normal speed.
            game.Run(Work + "OnChangeCount -1", Work + "OnMakeClick", "wait 0.2", Work + "OnStopMakeClick", "wait 1");
            Assert.Equal(1, Time.timeScale);
            Assert.Null(Slot(game, "Canvas/WorkPanel/makeItemResult"));
            Assert.Equal(new[] { "Cloth,4", "Elixir,1" }, game.Backpack());

            game.Run(Work + "OnMakeClick", "wait 1.5");
            Assert.Equal("Bandage,1", Slot(game, "Canvas/WorkPanel/makeItemResult"));
            // One batch takes the elixir along with 2 of the 4 cloth and makes one bandage.
            Assert.Equal(new[] { "Cloth,2" }, game.Backpack());
        }

        [Fact]
        public void AnAdSupplyShowsItsAwardAndTheRowWaitsItsInterval()
        {
            var game = Continue(("KEY_PLAYER_POSITION", "(5.0, -1.0, 0.0)"));
            game.Run("click World/SupplyPoint", "click Canvas/MapExplainPanel/enterBtnObj", "click Canvas/SupplyPanel/SupplyItem0/getAwardBtn", "wait 0.6");
            Assert.Equal("Can,2", Slot(game, "Canvas/ToBeFoundPanel/Item0"));
            Assert.True(game.Active("Canvas/BackpackPanel"));
            game.Run("click Canvas/ClickPanel OnClosePausePanel", "wait 12");
            // Twelve seconds on, the taken row's button is off and its countdown shows what is
            // left of the interval; the second row offers no button.
            Assert.Equal("not interactable: Canvas/SupplyPanel/SupplyItem0/getAwardBtn", game.Run("click Canvas/SupplyPanel/SupplyItem0/getAwardBtn"));
            Assert.StartsWith("08:", game.Text("Canvas/SupplyPanel/SupplyItem0/supplyDownTimeTxt"));
            Assert.DoesNotContain("SupplyItem1/getAwardBtn", game.Show("Canvas/SupplyPanel"));
        }

        [Fact]
        public void ReopenedSupplyRowsCountDownWhatIsLeftOfTheirInterval()
        {
            // The saved time of day and supply values set how much of each row's interval is left
            // when the panel opens; a minute later no row offers its award button.
            var game = Continue(("KEY_PLAYER_POSITION", "(5.0, -1.0, 0.0)"), ("KEY_TIME_IN_DAY", 200f), ("KEY_SUPPLY_S1", 150f), ("KEY_SUPPLY_S2", -10f));
            game.Run("click World/SupplyPoint OnMapClick", "click Canvas/MapExplainPanel OnEnterMapClick");
            Assert.StartsWith("04:5", game.Text("Canvas/SupplyPanel/SupplyItem0/supplyDownTimeTxt"));
            Assert.DoesNotContain("SupplyItem1/getAwardBtn", game.Show("Canvas/SupplyPanel"));
            game.Run("wait 60");
            Assert.DoesNotContain("getAwardBtn", game.Show("Canvas/SupplyPanel"));
        }

        [Fact]
        public void APurchaseFailsUnpaidAndShowsTheProductsWhenPaid()
        {
            var game = Continue(("KEY_PLAYER_POSITION", "(-1.0, 3.0, 0.0)"));
            game.Run("click World/Shop", "click Canvas/MapExplainPanel/enterBtnObj", "click Canvas/IAPPanel OnIAPClick 1");
            Assert.Equal("One moment please", game.Text("Canvas/ClickPanel/showTxt"));
            // While the store answers, time stops and a wait message shows.
            Assert.Equal(0, Time.timeScale);
            game.Run("wait 0.6");
            Assert.Equal("Purchase failed", game.Text("Canvas/promptObj/promptTxt"));
            Assert.Equal(1, Time.timeScale);
            // An unpaid purchase sets time back to normal and gives no products.
            Assert.False(game.Active("Canvas/ToBeFoundPanel"));
            // only the store answers a purchase
            Assert.StartsWith("refused", game.Run("click Canvas/IAPPanel IAP_CallBack 1", "wait 0.6"));
            Assert.False(game.Active("Canvas/ToBeFoundPanel"));

            // Marks the next purchase as paid, so its products reach the found panel.
            NativePlugin.PayNextPurchase(1);
            game.Run("click Canvas/IAPPanel OnIAPClick 1", "wait 0.6");
            Assert.Equal("Amulet,1", Slot(game, "Canvas/ToBeFoundPanel/Item0"));
            Assert.Equal("Bandage,3", Slot(game, "Canvas/ToBeFoundPanel/Item1"));
        }

        [Fact]
        public void SleepRunsTimeFastAndTakesOffFatigueByTheHour()
        {
            var game = Continue(("KEY_FATIGUE", 80f), ("KEY_BACKPACK_0", "AlarmClock,1,1,"));
            // Sleep length set to 2 on the slider; the slider method turns it into the "2h" label
            // before sleeping starts.
            game.Run("click Canvas/SleepPanel OnOpenSleepPanel", "set Canvas/SleepPanel/sleepTimeSlider 2",
                "click Canvas/SleepPanel OnTimeChangeSlider", "click Canvas/SleepPanel OnSleepClick");
            Assert.Equal("2h", game.Text("Canvas/SleepPanel/sleepTimeTxt"));
            Assert.Equal(20, Time.timeScale);
            game.Run("wait 2");
            Assert.Equal(1, Time.timeScale);
            // 2 h x 16.7, and 20 s of time passing adds a little
            Assert.InRange(game.People.fatigue, 80 - 33.4f, 80 - 32f);

            // With the alarm clock held, sleep can be stopped early, which restores normal speed
            // and hides the sleeping state.
            game.Run("click Canvas/SleepPanel OnSleepClick", "wait 0.2", "click Canvas/SleepPanel OnStopSleepClick");
            Assert.Equal(1, Time.timeScale);
            Assert.False(game.Active("Canvas/SleepPanel/sleepStateObj"));
        }

        [Fact]
        public void SleepIsRefusedWhileWalkingAndCannotBeStoppedWithoutTheAlarmClock()
        {
            var game = Continue();
            // Walking to the forest runs time fifteen times faster, and sleeping is refused with a
            // prompt meanwhile.
            game.Run("click World/Forest OnMapClick", "click Canvas/MapExplainPanel OnGotoMapClick", "wait 0.2",
                "click Canvas/SleepPanel OnOpenSleepPanel", "click Canvas/SleepPanel OnSleepClick");
            Assert.Equal("You can not do that now", game.Text("Canvas/promptObj/promptTxt"));
            Assert.Equal(15, Time.timeScale);

            // Once stopped, sleep starts, but with no alarm clock in the backpack its stop button
            // is off.
            game.Run("click Canvas/stopMoveBtn", "click Canvas/SleepPanel OnSleepClick");
            Assert.Equal(20, Time.timeScale);
            Assert.Contains("stopSleepBtn: [not interactable]", game.Show("Canvas/SleepPanel"));
        }

        [Fact]
        public void EditorExportsWriteTheirFilesAndReadEditedValuesBack()
        {
            var game = new GameSession();
            string output = Path.Combine(Application.dataPath, "Output");
            // Exports the enemy table to Enemy.txt in the Output folder, one space-separated line
            // per enemy after the first line.
            game.Run("click OutputEmemy OutputData");
            var enemy = File.ReadAllLines(Path.Combine(output, "Enemy.txt"));
            Assert.Equal("60 2 15 1.2 0.5 3 0  Zombie", enemy[1]);
            // Edits the first value to 55 and the seventh to 0.5; ResetData reads the file back,
            // and the asserted HP and PeopleAdditionalProbability come from those two columns.
            enemy[1] = "55 2 15 1.2 1 3 0.5  Zombie";
            File.WriteAllLines(Path.Combine(output, "Enemy.txt"), enemy);
            game.Run("click OutputEmemy ResetData", "click OutputEquipment OutputData");
            var zombie = game.Get<OutputEmemy>("OutputEmemy").prefabs[0].GetComponent<Enemy>().enemyData;
            Assert.Equal((55f, 0.5f), (zombie.HP, zombie.PeopleAdditionalProbability));

            var gear = File.ReadAllLines(Path.Combine(output, "OutputEquipment.txt"));
            Assert.Equal("2 5 0 0 1 Hat Cap", gear[1]);
            // Defense from 2 to 4 and the third value from 0 to 1, read back below as
            // AdditionalGrid.
            gear[1] = "4 5 1 0 1 Hat Cap";
            File.WriteAllLines(Path.Combine(output, "OutputEquipment.txt"), gear);
            // the catalogue's own Equipment file does not overwrite the editor's table
            game.Run("click BaseObjectManager OutputEquipmentDataShow", "click OutputEquipment ResetData", "click OutputEmemy OutputDataOnlyShow", "click OutputEquipment OutputDataOnlyShow");
            // The edited values survive the catalogue's equipment export run before ResetData.
            var cap = game.Get<OutputEquipment>("OutputEquipment").prefabs[0].GetComponent<Equipment>().equipmentData;
            Assert.Equal((4f, 1), (cap.Defense, cap.AdditionalGrid));
            // The OnlyShow exports rewrote both files with tab-separated header lines.
            Assert.StartsWith("HP\t\tDefense", File.ReadAllLines(Path.Combine(output, "Enemy.txt"))[0]);
            Assert.StartsWith("Defense\t\tWarm", File.ReadAllLines(Path.Combine(output, "OutputEquipment.txt"))[0]);

            foreach (var kind in new[] { "Food", "Drink", "Weapon", "Medicine", "BaseObject" })
                game.Run("click BaseObjectManager Output" + kind + "DataShow");
            // The remaining catalogue exports write tab-separated tables, the all-objects one led
            // by its Type and NameCN columns with a drink in the first row.
            Assert.StartsWith("0\t\t\t0\t\t\t30\t\t\t", File.ReadAllLines(Path.Combine(output, "Drink.txt"))[1]);
            var all = File.ReadAllLines(Path.Combine(output, "BaseObject.txt"));
            Assert.StartsWith("Type\t\t\tNameCN", all[0]);
            Assert.StartsWith("Drink\t\t\t水", all[1]);
        }
    }
}
