/*
 * Exercises the places around the start point, using a saved Chef game placed at a chosen
 * position. At builds the session and waits for the host to start; Enter then clicks a map and one
 * button of its explain panel to go in. Checks read the ToBeFoundPanel through Shown and Open;
 * that panel shows warehouse, trunk, market and reward contents. The backpack is read through the
 * session. Several tests Restart and look again to prove that PlayerPrefs kept names, contents,
 * levels, tasks, the dog and the car position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Places near the start: house, car, market, camp, farm, and the dog.</summary>
    public class PlacesTests
    {
        /// <summary>
        /// Tests append [n] to Row to pick the nth cloned task row.
        /// </summary>
        const string Found = "Canvas/ToBeFoundPanel", Row = "Canvas/TaskPanel/itemsGridTF/TaskItem(Clone)";
        /// <summary>
        /// A position string in the same form the save keeps under KEY_PLAYER_POSITION.
        /// </summary>
        const string Camp = "(-2, -1.5, 0)";

        static GameSession At(string position, params (string, object)[] save)
        {
            // The position goes last, so it overrides any position among the given entries.
            var game = new GameSession(save: GameSession.Saved(save.Append(("KEY_PLAYER_POSITION", position)).ToArray()));
            // Lets the host finish start-up before any click.
            game.Run("wait 0.1");
            return game;
        }

        static GameSession Enter(string position, string map, string button, params (string, object)[] save)
        {
            var game = At(position, save);
            // The first click opens the map's explain panel; the second picks one of its buttons,
            // such as open, drive or enter.
            game.Run("click World/" + map, "click Canvas/MapExplainPanel/" + button);
            return game;
        }

        /// <summary>"id,count" of every found-panel slot that holds something.</summary>
        static List<string> Shown()
        {
            // Same "id,count" form as GameSession.Backpack, but for the found panel.
            return UI_GameCanvas.controller.ToBeFoundPanel.items.Where(i => i.resourceObj != null)
                .Select(i => i.resourceObj.GetComponent<BaseObject>().ID + "," + i.countTxt.text).ToList();
        }

        /// <summary>
        /// Counts unlocked slots, which is how the warehouse level shows: 6 at the start and 4 more
        /// per extension.
        /// </summary>
        static int Open() { return UI_GameCanvas.controller.ToBeFoundPanel.items.Count(i => !i.IsLock()); }

        [Fact]
        public void HomeWarehouseKeepsSortsExtendsAndIsRenamed()
        {
            // Saved slots are comma-separated strings starting with id and count; a warehouse
            // keeps several, joined by "__".
            var game = Enter("(0.86, 0.83, 0)", "Home", "openBtnObj",
                ("KEY_BACKPACK_0", "Wood,9,1,"), ("KEY_BACKPACK_1", "Iron,2,1,"), ("KEY_WAREHOUSE_Home", "Can,3,1,__Water,2,1,"));
            Assert.Equal("Can,3", Shown()[0]);
            // Water is stored but does not sit in slot 1 until one-key sorting packs it in.
            Assert.Null(UI_GameCanvas.controller.ToBeFoundPanel.items[1].resourceObj);
            game.Run("click " + Found + " OnOneKeySortingClick");
            Assert.Equal("Water", UI_GameCanvas.controller.ToBeFoundPanel.items[1].resourceObj.name);
            Assert.Equal(6, Open());
            // Extending costs 4 Wood: the backpack goes from 9 to 5 Wood and the open slots from 6
            // to 10.
            game.Run("click " + Found + "/extendHouseBtnObj");
            Assert.Equal(new[] { "Wood,5", "Iron,2" }, game.Backpack());
            // The paid backpack is written to PlayerPrefs at once, without an explicit save.
            Assert.StartsWith("Wood,5", PlayerPrefs.GetString("KEY_BACKPACK_0"));
            Assert.Equal(10, Open());
            // Put-all empties the backpack. Collect-all then brings back the Can and Water, while
            // the Wood and Iron stay in the warehouse, where they are found after the restart.
            game.Run("click " + Found + " OnPutDownAll2Warehouse");
            Assert.Empty(game.Backpack());
            game.Run("click " + Found + " OnCollectAll2Backpack", "click " + Found + " OnCloseClick");
            Assert.Equal(new[] { "Can,3", "Water,2" }, game.Backpack());
            game.Run("click World/Home OnMapClick", "click Canvas/MapExplainPanel/modifyBtnObj",
                "set Canvas/ModifyHousePanel/modifyHouseNamePanel/houseNameIF Cabin", "click Canvas/ModifyHousePanel OnModifyHouseNameClick");
            // A valid name closes the rename panel; compare the refused names in the next test.
            Assert.False(game.Active("Canvas/ModifyHousePanel/modifyHouseNamePanel"));
            // After the restart, the new name, the warehouse contents and the 10 open slots all
            // come back from PlayerPrefs.
            game.Restart();
            game.Run("wait 0.1", "click World/Home OnMapClick", "click Canvas/MapExplainPanel OnOpenMapClick");
            Assert.Equal("Cabin", game.Text("World/Home/mapNameENTxt"));
            Assert.Equal(new[] { "Wood,5", "Iron,2" }, Shown());
            Assert.Equal(10, Open());
        }

        [Fact]
        public void WarehouseRefusesExtendsItCannotPayOrHasNoneLeftAndBadNames()
        {
            var game = Enter("(0.86, 0.83, 0)", "Home", "openBtnObj", ("KEY_BACKPACK_0", "Wood,3,1,"));
            game.Run("click " + Found + "/extendHouseBtnObj");
            // With 3 Wood against a price of 4, the extension is refused with a prompt, and
            // neither the slots nor the Wood change.
            Assert.Equal("Extending needs Wood x 4", game.Text("Canvas/promptObj/promptTxt"));
            Assert.Equal((6, 3f), (Open(), game.Count("Wood")));
            // A seven-letter name and an all-blank one are both refused: the rename panel stays
            // open and the map keeps its name.
            foreach (var name in new[] { "Cottage", "   " })
                game.Run("click Canvas/ModifyHousePanel OnShowHouseNameClick", "set Canvas/ModifyHousePanel/modifyHouseNamePanel/houseNameIF " + name,
                    "click Canvas/ModifyHousePanel OnModifyHouseNameClick");
            Assert.True(game.Active("Canvas/ModifyHousePanel/modifyHouseNamePanel"));
            Assert.Equal("Home", game.Text("World/Home/mapNameENTxt"));
            // A new session starting at level 2, with 6 + 4 × 2 = 14 open slots and Iron but no
            // Wood.
            game = Enter("(0.86, 0.83, 0)", "Home", "openBtnObj", ("KEY_BACKPACK_0", "Iron,9,1,"), ("KEY_WAREHOUSE_Home_LEVEL_", 2));
            game.Run("click " + Found + "/extendHouseBtnObj");
            // The click leaves 14 slots and all 9 Iron.
            Assert.Equal((14, 9f), (Open(), game.Count("Iron")));
        }

        [Fact]
        public void CarDrivesOnItsFuelAndKeepsItsTrunk()
        {
            var game = Enter("(0.86, 0.83, 0)", "Car", "openBtnObj",
                ("KEY_BACKPACK_0", "Gas,1.5,1,"), ("KEY_BACKPACK_1", "CarKey,1,1,"), ("KEY_WAREHOUSE_Car", "Iron,4,1,"));
            // The trunk works like a warehouse and has 8 open slots.
            Assert.Equal(new[] { "Iron,4" }, Shown());
            Assert.Equal(8, Open());
            // OnDrickClick boards the car, which then hides from the map.
            game.Run("click " + Found + " OnCloseClick", "click World/Car OnMapClick", "click Canvas/MapExplainPanel OnDrickClick");
            Assert.False(game.Active("World/Car"));
            // In the car the player moves at 20 and can carry 200.
            Assert.Equal((20f, 200f), (game.People.moveSpeed, game.People.weight));
            // The trip to the market uses up all 1.5 Gas, leaving only the key in the backpack.
            game.Run("click World/Market OnMapClick", "click Canvas/MapExplainPanel OnGotoMapClick", "wait 0.5");
            Assert.True(Vector3.Distance(game.People.transform.position, Host.Shell.Find("World/Market").transform.position) < 0.5f);
            Assert.Equal(new[] { "CarKey,1" }, game.Backpack());
            var at = game.People.transform.position;
            // With no Gas, the next trip does not move the player at all and shows the out-of-gas
            // prompt.
            game.Run("click World/Home OnMapClick", "click Canvas/MapExplainPanel OnGotoMapClick", "wait 0.5");
            Assert.Equal(at, game.People.transform.position);
            Assert.Equal("Out of gas, the vehicle stopped", game.Text("Canvas/promptObj/promptTxt"));
            // Leaving goes through the vehicle state button and then the exit button on the found
            // panel; on foot the speed is 5 again.
            game.Run("click Canvas/vehicleStateObj", "click " + Found + "/exitVehicleBtnObj");
            Assert.True(game.Active("World/Car"));
            Assert.Equal(5f, game.People.moveSpeed);
            game.Restart();
            game.Run("wait 0.1");
            // After the restart, the car stands one unit above the player's local position, within
            // 0.15.
            var car = Host.Shell.Find("World/Car").transform.localPosition;
            Assert.True(Vector3.Distance(car, game.People.transform.localPosition + new Vector3(0, 1, 0)) < 0.15f);
        }

        [Fact]
        public void CarNeedsItsKeyToStartCloseAndLeave()
        {
            var game = Enter("(0.86, 0.83, 0)", "Car", "driveBtnObj");
            // Without the key, driving is refused with the no-enter marker and the car stays on
            // the map.
            Assert.True(game.Active("Canvas/MapExplainPanel/noEnterMapObj"));
            Assert.True(game.Active("World/Car"));
            game = Enter("(0.86, 0.83, 0)", "Car", "driveBtnObj", ("KEY_BACKPACK_0", "CarKey,1,1,"));
            // With the key, the player boards, moves the key from the backpack into trunk slot 0
            // and then tries to exit.
            game.Run("click Canvas/vehicleStateObj", "drag Canvas/BackpackPanel/Item0 " + Found + "/Item0", "click " + Found + "/exitVehicleBtnObj");
            Assert.Equal("Put the vehicle key in the backpack", game.Text("Canvas/promptObj/promptTxt"));
            // Closing is refused too: the panel stays open and the car stays hidden.
            game.Run("click " + Found + " OnCloseClick");
            Assert.True(game.Active(Found));
            Assert.False(game.Active("World/Car"));
        }

        [Fact]
        public void MarketTradesOnlyAtTheOpeningValueThenCools()
        {
            var game = Enter("(-2, 1.5, 0)", "Market", "enterBtnObj", ("KEY_BACKPACK_0", "Iron,10,1,"));
            // The market opens with a fixed offer.
            Assert.Equal(new[] { "Steak,2", "Bandage,1" }, Shown());
            // Taking the Steak while giving nothing is not accepted: the panel stays open, and
            // half a second later the button reads "Can not exchange".
            game.Run("drag " + Found + "/Item0 Canvas/BackpackPanel/Item1", "click " + Found + " OnExchangeClick");
            Assert.True(game.Active(Found));
            game.Run("wait 0.5");
            Assert.Equal("Can not exchange", game.Text(Found + "/exchangeBtnObj/exchangeTxt"));
            // Putting the 10 Iron from backpack slot 0 into the offer completes the trade and
            // closes the panel. Only the Steak, moved to the backpack earlier, remains.
            game.Run("drag Canvas/BackpackPanel/Item0 " + Found + "/Item0", "click " + Found + " OnExchangeClick");
            Assert.False(game.Active(Found));
            Assert.Equal(new[] { "Steak,2" }, game.Backpack());
            // Once traded, the market cools: clicking it does not even open the explain panel.
            game.Run("click World/Market OnMapClick");
            Assert.False(game.Active("Canvas/MapExplainPanel"));
        }

        [Fact]
        public void CampTasksAreTakenSubmittedListedGivenUpAndKept()
        {
            var game = Enter(Camp, "Camp", "enterBtnObj", ("KEY_GOODEVIL", 2), ("KEY_EQUIPMENT_5", "Knapsack,1,1,"),
                ("KEY_BACKPACK_0", "Wood,4,1,"), ("KEY_BACKPACK_1", "Can,1,1,"), ("KEY_BACKPACK_2", "Water,1,1,"));
            // The target text lists the item and the goodness the task needs.
            Assert.EndsWith("taskTargetTxt: Waterx1,(GoodAndEvil 2)", game.Show(Row + "[3]/taskTargetTxt"));
            // All four rows are taken in order and saved as a comma-separated list of task ids.
            for (int i = 0; i < 4; i++) game.Run("click " + Row + "[" + i + "]/receiveTaskBtnObj");
            Assert.Equal("Camp-T1,Camp-T2,Camp-T3,Camp-T4", PlayerPrefs.GetString("KEY_TASK_RECEIVE"));
            // Row 1 cannot be handed in right after it is taken.
            Assert.Contains("not interactable", game.Run("click " + Row + "[1]/submitTaskBtnObj"));
            // Handing in row 0 shows its reward in the found panel.
            game.Run("click " + Row + "[0]/submitTaskBtnObj");
            Assert.Equal("Task Award", game.Text(Found + "/foundFromNameTxt"));
            Assert.Equal(new[] { "Bandage,2" }, Shown());
            // Rows 2 and 3 are handed in too. Together the three hand-ins use the Can and the
            // Water and leave 1 of the 4 Wood.
            game.Run("click " + Row + "[2]/submitTaskBtnObj", "click " + Row + "[3]/submitTaskBtnObj");
            Assert.Equal(new[] { "Wood,1" }, game.Backpack());
            // These hand-ins bring the dog house button and raise goodness from 2 to 7.
            Assert.True(game.Active("Canvas/dogHouseBtn"));
            Assert.Equal(7, game.People.goodEvilVaule);
            // A handed-in task cannot be taken again.
            Assert.Contains("not interactable", game.Run("click " + Row + "[2]/receiveTaskBtnObj"));
            game.Restart();
            // After the restart, only the unfinished Camp-T2 is still listed.
            game.Run("wait 0.1", "click Canvas/TaskPanel OnTaskOpenClick");
            Assert.Equal("Hunt", game.Text("Canvas/TaskPanel/itemsGridTF/Camp-T2/taskNameTxt"));
            game.Run("click Canvas/TaskPanel/itemsGridTF/Camp-T2/giveUpTaskBtnObj");
            // Giving it up empties the saved list, while the goodness of 7 is kept.
            Assert.Equal("", PlayerPrefs.GetString("KEY_TASK_RECEIVE"));
            Assert.Equal(7, PlayerPrefs.GetInt("KEY_GOODEVIL"));
        }

        [Fact]
        public void TasksAskForGoodnessNoSecondDogAndKillsMadeAfterTaking()
        {
            // The save has goodness 1, an existing dog, five kills already counted before the task
            // is taken, and a knife.
            var game = Enter(Camp, "Camp", "enterBtnObj", ("KEY_GOODEVIL", 1), ("KEY_PARTNER_DOG", "3_2_7_10_50_40_80_100"),
                ("KEY_TASK_KILL_Camp-T2_Zombie", 5), ("KEY_WEAPON_2", "Knife,1,1,"));
            // Row 3 needs goodness 2, and row 2 cannot be taken while the player has a dog.
            Assert.Contains("not interactable", game.Run("click " + Row + "[3]/receiveTaskBtnObj"));
            Assert.Contains("not interactable", game.Run("click " + Row + "[2]/receiveTaskBtnObj"));
            game.Run("click " + Row + "[1]/receiveTaskBtnObj");
            // The five earlier kills do not count toward the newly taken task.
            Assert.Contains("not interactable", game.Run("click " + Row + "[1]/submitTaskBtnObj"));
            // Walks to the Forest, then explores for 12 seconds, long enough for a Zombie to be
            // killed.
            game.Run("click Canvas/TaskPanel OnLevelMapClick", "click World/Forest OnMapClick", "click Canvas/MapExplainPanel OnGotoMapClick", "wait 2",
                "click World/Forest OnMapClick", "click Canvas/MapExplainPanel OnExploreMapClick", "wait 12");
            Assert.Contains("Zombie is Dead!", game.Text("Canvas/ExporePanel/logTxt"));
            // Back at the Camp, the new kill lets the task be handed in.
            game.Run("click World/Camp OnMapClick", "click Canvas/MapExplainPanel OnGotoMapClick", "wait 2",
                "click World/Camp OnMapClick", "click Canvas/MapExplainPanel OnEnterMapClick", "click " + Row + "[1]/submitTaskBtnObj");
            Assert.Equal(new[] { "RifleAmmo,10" }, Shown());
        }

        [Fact]
        public void FarmTakesSeedsRipensAndShowsTheHarvest()
        {
            var game = Enter("(2, -1.5, 0)", "Farm", "enterBtnObj", ("KEY_BACKPACK_0", "Seed,1,1,"), ("KEY_BACKPACK_1", "Water,2,1,"));
            // Plot 0 lists what planting takes; plot 1 is locked.
            Assert.Equal("Need: Seedx1,Waterx1", game.Text("Canvas/PlatePanel/PlateItem0/needTxt"));
            Assert.Contains("PlateItem1/plateBtnObj: [not interactable]", game.Show("Canvas/PlatePanel"));
            // closing the panel while planting stops it at normal speed, with nothing taken
            game.Run("click Canvas/PlatePanel/PlateItem0/plateBtnObj", "wait 1", "click Canvas/PlatePanel OnClosePlatePlaneClick");
            Assert.Equal(1, Time.timeScale);
            // Reopening shows plot 0 idle, with the Seed and Water untouched.
            game.Run("click World/Farm", "click Canvas/MapExplainPanel/enterBtnObj");
            Assert.False(game.Active("Canvas/PlatePanel/PlateItem0/plateState"));
            Assert.Equal(new[] { "Seed,1", "Water,2" }, game.Backpack());
            // Four seconds after planting, the Seed and one Water are gone.
            game.Run("click Canvas/PlatePanel/PlateItem0/plateBtnObj", "wait 4");
            Assert.Equal(new[] { "Water,1" }, game.Backpack());
            // After 4 + 55 seconds of waiting the harvest button is still hidden; 10 seconds more
            // and it shows.
            game.Run("wait 55");
            Assert.False(game.Active("Canvas/PlatePanel/PlateItem0/harvestBtnObj"));
            game.Run("wait 10");
            Assert.True(game.Active("Canvas/PlatePanel/PlateItem0/harvestBtnObj"));
            // Harvesting takes a few seconds before the found panel shows 3 Wheat.
            game.Run("click Canvas/PlatePanel/PlateItem0/harvestBtnObj", "wait 3");
            Assert.Equal("Planting Harvest", game.Text(Found + "/foundFromNameTxt"));
            Assert.Equal(new[] { "Wheat,3" }, Shown());
        }

        [Fact]
        public void DogHouseShowsTheDogRenamesAndReleasesIt()
        {
            // Only a saved dog; no place is entered.
            var game = At("(0.86, 0.83, 0)", ("KEY_PARTNER_DOG", "3_2_7_10_50_40_80_100"));
            game.Run("click Canvas/dogHouseBtn");
            // Explore and loyalty show as current/maximum, next to the dog's default name.
            Assert.Equal(("3/50", "10/100", "Cecile"), (game.Text("Canvas/DogPanel/exploreTxt"), game.Text("Canvas/DogPanel/loyalTxt"), game.Text("Canvas/DogPanel/dogNameTxt")));
            // " Rex " is trimmed and accepted; then a seven-letter name and an empty one are
            // refused, so "Rex" stays.
            foreach (var name in new[] { " Rex ", "Rexxxxx", "" })
                game.Run("click Canvas/DogPanel OnModifyDogNameClick", "set Canvas/DogPanel/modifyDogNamePanel/dogNameIF " + name, "click Canvas/DogPanel OnModifyClick");
            Assert.Equal("Rex", game.Text("Canvas/DogPanel/dogNameTxt"));
            // Releasing needs a confirmation; then both the panel and the button hide.
            game.Run("click Canvas/DogPanel OnReleaseClick", "click Canvas/DogPanel OnReleaseConformClick");
            Assert.False(game.Active("Canvas/DogPanel"));
            Assert.False(game.Active("Canvas/dogHouseBtn"));
            game.Restart();
            game.Run("wait 0.1");
            // The release survives the restart, and the last name stays saved under KEY_DOG_NAME.
            Assert.False(game.Active("Canvas/dogHouseBtn"));
            Assert.Equal("Rex", PlayerPrefs.GetString("KEY_DOG_NAME"));
        }
    }
}
