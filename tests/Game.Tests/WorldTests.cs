/*
 * These tests drive a GameSession through scripted commands ("click", "wait", "set"). They then
 * check the world map, the explore panel, the stranger and death handling through UI text, which
 * objects are active, component fields, Time.timeScale and PlayerPrefs. Each scenario starts from
 * a saved game built from key and value pairs, and the two helpers add the first frame and the
 * trip into the Forest. The seed passed to each session fixes what turns up, so the log lines,
 * counts and fill amounts asserted below hold only for the seeds and saves given.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Travel, exploring, running away, the stranger and death.</summary>
    public class WorldTests
    {
        /// <summary>
        /// Scene path of the explore log text, kept exactly as the scene spells it; the log
        /// accumulates over a whole exploration.
        /// </summary>
        const string Log = "Canvas/ExporePanel/logTxt";

        /// <summary>A continued game of the Chef (or another character), already past its first frame.</summary>
        static GameSession Saved(int seed, params (string key, object value)[] values)
        {
            // The values become the saved PlayerPrefs, so the session starts as a continued game
            // rather than a new one.
            var game = new GameSession(seed, save: GameSession.Saved(values));
            // Letting 0.1 s pass runs the first frame, so panels and the map are set up before a
            // test reads or clicks them.
            game.Run("wait 0.1");
            return game;
        }

        /// <summary>A saved game standing at the Forest, exploring it.</summary>
        static GameSession ExploreForest(int seed, params (string key, object value)[] values)
        {
            // The position is appended after the caller's values, so every caller gets the Forest
            // position without passing it.
            var game = Saved(seed, values.Append(("KEY_PLAYER_POSITION", "(4,1,0)")).ToArray());
            // The Forest must be clicked first, because the explore button belongs to the map
            // panel that click opens.
            game.Run("click World/Forest", "click Canvas/MapExplainPanel/exploreBtnObj");
            return game;
        }

        static bool Found(GameSession game, string id)
        {
            // Empty slots have a null resourceObj and are skipped; the result is false when no
            // found item has that name.
            return game.Get<UI_ToBeFoundPanel>("Canvas/ToBeFoundPanel").items.Any(i => i.resourceObj != null && i.resourceObj.name == id);
        }

        [Fact]
        public void TravelShowsTheArrivalWalksFastAndStops()
        {
            // Sneakers in equipment slot 3 wear while walking, and the CaveKey in the backpack is
            // what enables the Cave button.
            var game = Saved(1, ("KEY_EQUIPMENT_3", "Sneakers,1,1"), ("KEY_BACKPACK_0", "CaveKey,1,1"));
            Assert.True(game.Get<Button>("World/Cave").interactable);
            game.Run("click World/Forest OnMapClick");
            // The player is away from the Forest, so the panel gives an arrival estimate and hides
            // the explore button.
            Assert.Equal("Estimated time of arrival:00:31", game.Text("Canvas/MapExplainPanel/arrivalTimeTxt"));
            Assert.False(game.Active("Canvas/MapExplainPanel/exploreBtnObj"));

            // Walking runs time fifteen times faster until the player arrives or stops.
            game.Run("click Canvas/MapExplainPanel OnGotoMapClick", "wait 0.1");
            Assert.Equal(15, Time.timeScale);
            Assert.True(game.Active("Canvas/targetFlagObj"));
            // Stopping halfway restores normal time, leaving the player between x 1 and 3.5 with
            // fatigue and worn shoes.
            game.Run("click Canvas/stopMoveBtn");
            Assert.Equal(1, Time.timeScale);
            Assert.False(game.Active("Canvas/targetFlagObj") || game.Active("Canvas/stopMoveBtn"));
            Assert.InRange(game.People.transform.position.x, 1f, 3.5f);
            Assert.True(game.People.fatigue > 0);
            Assert.True(game.Get<Item>("Canvas/EquipmentPanel/ShoesItem").completeImg.fillAmount < 1);

            // After walking on and waiting 1 s the player has arrived, so the panel drops the
            // estimate and offers exploring.
            game.Run("click World/Forest OnMapClick", "click Canvas/MapExplainPanel OnGotoMapClick", "wait 1", "click World/Forest OnMapClick");
            Assert.Null(game.Text("Canvas/MapExplainPanel/arrivalTimeTxt"));
            Assert.True(game.Active("Canvas/MapExplainPanel/exploreBtnObj"));
            Assert.False(game.Active("Canvas/stopMoveBtn"));
        }

        [Fact]
        public void ExploringTheForestLogsFightsAndBringsTheFindsHome()
        {
            // A fresh Knife in the melee slot; seed 1 produces the fixed sequence of finds and the
            // zombie fight checked below.
            var game = ExploreForest(1, ("KEY_WEAPON_2", "Knife,1,1"));
            Assert.Equal("00:54", game.Text("Canvas/ExporePanel/downTimeTxt"));
            Assert.True(game.Active("Canvas/ExporePanel/runAwayBtnObj"));
            game.Run("wait 10");
            string log = game.Text(Log);
            foreach (var line in new[] { "[00:00] Explore start!", "Find:Woodx2", "Find:Crate and open", "Get:Waterx2", "Find:Zombie",
                "Mellee Weapon Attack,Zombiereduce HP 33.00", "Attack by Zombie reduced HP by 5", "Zombie is Dead! | ", "Find:Clothx1", "Explore finish!" })
                Assert.True(log.Contains(line), line + " in " + log);
            // When the countdown reaches zero the run-away button goes away and the distance
            // markers are cleared.
            Assert.Equal("00:00", game.Text("Canvas/ExporePanel/downTimeTxt"));
            Assert.False(game.Active("Canvas/ExporePanel/runAwayBtnObj"));
            Assert.Equal(0, Host.Shell.Find("Canvas/ExporePanel/mapDistanceTF").transform.childCount);
            float knife = game.Get<Item>("Canvas/EquipmentPanel/MeleeWeapon").completeImg.fillAmount;
            Assert.True(knife < 1);
            // The explore panel's melee bar mirrors the equipment slot's wear to four decimals.
            Assert.Equal(knife, game.Get<Image>("Canvas/ExporePanel/meleeWeapon/completeImg").fillAmount, 4);

            // The stranger's offer is refused before the result is taken, so the finds go to the
            // to-be-found panel.
            game.Run("click Canvas/GivePanel OnRefuseClick", "click Canvas/ExporePanel OnResultClick");
            Assert.False(game.Active("Canvas/ExporePanel"));
            Assert.True(game.Active("Canvas/BackpackPanel") && Found(game, "Wood") && Found(game, "Cloth"));
            game.Run("click Canvas/ToBeFoundPanel OnCollectAll2Backpack", "click Canvas/ToBeFoundPanel OnCloseClick");
            // two slots: a full stack of Wood and the Water; the rest stays found
            Assert.Equal(new[] { "Wood,20", "Water,2" }, game.Backpack());
            // The first backpack slot is saved to PlayerPrefs as soon as it is filled.
            Assert.StartsWith("Wood,20", PlayerPrefs.GetString("KEY_BACKPACK_0"));

            // An explored map cools down, so clicking it opens no panel and shows a cooldown timer
            // instead.
            game.Run("click World/Forest OnMapClick");
            Assert.False(game.Active("Canvas/MapExplainPanel"));
            Assert.NotNull(game.Text("World/Forest/coolingDownTimeTxt"));
            // Thirty seconds later the cooldown has ended and the panel opens again.
            game.Run("wait 30", "click World/Forest OnMapClick");
            Assert.True(game.Active("Canvas/MapExplainPanel"));
        }

        [Fact]
        public void TheExplorePanelShowsWhatTheWeaponSlotsHold()
        {
            // The knife starts with 0.02 durability, and the second-weapon slot is empty, so its
            // bar reads 0.
            var game = ExploreForest(1, ("KEY_WEAPON_2", "Knife,1,0.02"));
            Assert.Equal("Knife", game.Text("Canvas/ExporePanel/meleeWeapon/weaponNameTxt"));
            Assert.Equal(0, game.Get<Image>("Canvas/ExporePanel/secondWeapon/completeImg").fillAmount);
            game.Run("wait 10");
            // two blows wore the knife out
            Assert.Null(game.Get<Item>("Canvas/EquipmentPanel/MeleeWeapon").resourceObj);
            // A broken weapon clears both its equipment slot and the explore panel's name and bar.
            Assert.Null(game.Text("Canvas/ExporePanel/meleeWeapon/weaponNameTxt"));
            Assert.Equal(0, game.Get<Image>("Canvas/ExporePanel/meleeWeapon/completeImg").fillAmount);
        }

        [Fact]
        public void RunningAwayKeepsPartOfTheFinds()
        {
            // Character index 1 plays someone other than the Chef with the same seed.
            var game = ExploreForest(1, ("KEY_CHARACTER_INDEX", 1));
            game.Run("wait 3");
            var forest = game.Get<Map>("World/Forest");
            // After 3 s, three kinds of resource have been found.
            int kinds = forest.triggerFindresources.Count(r => r.count > 0);
            Assert.Equal(3, kinds);
            // Running away keeps one kind only, closes the stranger panel and puts the Forest into
            // cooling.
            game.Run("click Canvas/ExporePanel OnRunAwayClick");
            Assert.EndsWith("You went away, lost some of the resources!", game.Text(Log));
            Assert.Single(forest.triggerFindresources);
            Assert.False(game.Active("Canvas/GivePanel") || game.Active("Canvas/ExporePanel/runAwayBtnObj"));
            Assert.Equal(Map.Status.Cooling, forest.status);
            game.Run("click Canvas/ExporePanel OnResultClick");
            // The kept resource still reaches the to-be-found panel through the result button.
            Assert.True(Found(game, forest.triggerFindresources[0].resourceObj.name));
        }

        [Fact]
        public void TheStrangerIsGivenRefusedOrPlundered()
        {
            // Each row gives the choice, the cans left, the resulting good and evil value, the
            // expected log line and whether a Bandage is looted. Seed 1 is used when loot is
            // expected and seed 2 otherwise. For example, giving from 3 cans leaves 2 and raises
            // good and evil to 2, while plundering with seed 2 fails and still lowers it to -2.
            foreach (var (choice, cans, goodEvil, line, loot) in new[] {
                ("OnGiveClick", 2, 2, "Give Stranger Canned Foodx1 Get good and evil 2", true),
                ("OnGiveClick", 0, 0, "Not have he need Canned Foodx1", false),
                ("OnRefuseClick", 3, 0, "You turned him down", false),
                ("OnPlunderClick", 3, -2, "Plunder Stranger Reduce good and evil 2", true),
                ("OnPlunderClick", 3, -2, "He escaped by the failure of the looting", false) })
            {
                // An empty string leaves the backpack slot empty for the row where nothing can be
                // given.
                var game = ExploreForest(loot ? 1 : 2, ("KEY_BACKPACK_0", cans == 0 ? "" : "Can,3,1"));
                game.Run("wait 10");
                Assert.Equal("Need: Canned Food x 1", game.Text("Canvas/GivePanel/needTxt"));
                Assert.Equal("A hungry survivor", game.Text("Canvas/GivePanel/describeTxt"));
                // While the stranger waits, the result button leaves the explore panel open.
                game.Run("click Canvas/ExporePanel OnResultClick");
                Assert.True(game.Active("Canvas/ExporePanel"));
                game.Run("click Canvas/GivePanel " + choice);
                Assert.Contains(line, game.Text(Log));
                game.Run("click Canvas/ExporePanel OnResultClick");
                Assert.False(game.Active("Canvas/GivePanel") || game.Active("Canvas/ExporePanel"));
                Assert.Equal(goodEvil, game.People.goodEvilVaule);
                Assert.Equal(loot, Found(game, "Bandage"));
                Assert.Equal(cans, game.Count("Can"));
            }
        }

        [Fact]
        public void DeathIsCheatedByTheAmuletOrEndsTheGame()
        {
            // With 3 HP and no food or water, the character dies within 0.5 s; the day count feeds
            // the game-over text.
            var starving = new (string, object)[] { ("KEY_HP", 3f), ("KEY_SATIETY", 0f), ("KEY_THIRSTY", 0f), ("KEY_SURVIVAL_DAY_COUNT", 4) };
            var game = Saved(1, starving.Append(("KEY_BACKPACK_0", "Amulet,1,1")).ToArray());
            game.Run("wait 0.5");
            // The Amulet is used up and brings the character back at 80 HP without the over panel.
            Assert.Equal(80, game.People.HP);
            Assert.Equal(0, game.Count("Amulet"));
            Assert.Equal("A resurrection item was used, you survived", game.Text("Canvas/promptObj/promptTxt"));
            Assert.False(game.Active("Canvas/OverPanel"));

            // dying on the way to the Forest ends the walk at normal speed
            game = new GameSession(1, save: GameSession.Saved(starving));
            game.Run("click World/Forest", "click Canvas/MapExplainPanel/gotoBtnObj", "wait 0.5");
            Assert.Equal("You survived for 4 days", game.Text("Canvas/OverPanel/survivalDayTxt"));
            // Dying mid-walk resets the fast time scale and ends the movement.
            Assert.Equal((1f, false), (Time.timeScale, game.People.isMoveProgress));
            // The survival-life key is gone after the game ends.
            Assert.False(PlayerPrefs.HasKey("KEY_HAVE_SURVIVAL_LIFE"));
            // Trying again opens character selection.
            game.Run("click Canvas/OverPanel OnTryAgain", "wait 0.1");
            Assert.True(game.Active("Canvas/CharacterPanel"));
            Assert.False(game.Active("Canvas/OverPanel"));
        }

        [Fact]
        public void AttacksUseTheToggledWeaponsWithAmmoInOrderAndBareHandsLast()
        {
            // There is one pistol round and no rifle ammunition in the backpack.
            var game = ExploreForest(1, ("KEY_WEAPON_0", "Rifle,1,1"), ("KEY_WEAPON_1", "Pistol,1,1"), ("KEY_WEAPON_2", "Knife,1,1"), ("KEY_BACKPACK_0", "PistolAmmo,1,1"));
            Assert.Equal("Pistol", game.Text("Canvas/ExporePanel/secondWeapon/weaponNameTxt"));
            // With the melee toggle off, the knife is never used, and the rifle never attacks
            // either.
            game.Run("set Canvas/ExporePanel/isMeleeWeaponToggle false", "wait 10");
            string log = game.Text(Log);
            Assert.DoesNotContain("Primary Weapon", log);
            Assert.DoesNotContain("Mellee Weapon", log);
            // The pistol fires exactly once, using its single round, before any bare-hand attack.
            int shot = log.IndexOf("Second Weapon Attack,Zombiereduce HP 28.00");
            Assert.InRange(shot, 0, log.IndexOf("Bare Hands Attack,Zombiereduce HP 18.00"));
            Assert.Equal(shot, log.LastIndexOf("Second Weapon"));
            Assert.Equal(0, game.Count("PistolAmmo"));
            // One shot cost the pistol 0.01 of its durability, shown both in the equipment slot
            // and on the explore panel.
            Assert.Equal(0.99f, game.Get<Item>("Canvas/EquipmentPanel/SecondWeapon").completeImg.fillAmount, 4);
            Assert.Equal(0.99f, game.Get<Image>("Canvas/ExporePanel/secondWeapon/completeImg").fillAmount, 4);
            Assert.Equal(1f, game.Get<Image>("Canvas/ExporePanel/primaryWeapon/completeImg").fillAmount);
        }

        [Fact]
        public void DayAndNightPartsAndGearServeOnlyInTheirTime()
        {
            // Night goggles (sight 2) and a cap (sight 1); a Night laser on the rifle, a Day red dot (damage and sight) on the pistol.
            foreach (var (time, distance, attack, sight) in new[] { (120f, 15f, 31.5f, 1.1f), (0f, 16.5f, 30f, 2f) })
            {
                // The rows compare each time setting. At 120 the red dot raises pistol attack to
                // 31.5 and the rifle range stays 15. At 0 the laser lengthens the rifle range to
                // 16.5, the attack stays 30 and the sight bonus rises to 2.
                var game = ExploreForest(1, ("KEY_TIME_IN_DAY", time), ("KEY_EQUIPMENT_0", "Cap,1,1"), ("KEY_EQUIPMENT_6", "NightGoggles,1,1"),
                    ("KEY_WEAPON_0", "Rifle,1,1,Laser"), ("KEY_WEAPON_1", "Pistol,1,1,RedDot"));
                Assert.Equal(distance, game.People.primaryWeaponForPartData.distance, 3);
                Assert.Equal(attack, game.People.secondWeaponForPartData.attack, 3);
                Assert.Equal(sight, game.People.additionalSightDistance, 3);
            }
        }

        [Fact]
        public void TheCaveNeedsItsKeyAndItsBanditKills()
        {
            // Standing at the Cave without a CaveKey leaves its button disabled.
            var game = Saved(1, ("KEY_PLAYER_POSITION", "(1,4,0)"));
            Assert.False(game.Get<Button>("World/Cave").interactable);
            // Without the key the button is off; its panel is opened as in the 2 s the button stays on after the key is lost.
            game.Run("click Canvas/MapExplainPanel OnOpenMapExplainPanel World/Cave", "click Canvas/MapExplainPanel OnExploreMapClick");
            // Exploring without the key shows the no-entry notice and opens no explore panel; the
            // notice hides after 2 s.
            Assert.True(game.Active("Canvas/MapExplainPanel/noEnterMapObj"));
            Assert.False(game.Active("Canvas/ExporePanel"));
            game.Run("wait 2");
            Assert.False(game.Active("Canvas/MapExplainPanel/noEnterMapObj"));

            // With the key and an Amulet, the Cave's bandit kills the player within 2 s of
            // exploring.
            game = Saved(1, ("KEY_PLAYER_POSITION", "(1,4,0)"), ("KEY_BACKPACK_0", "CaveKey,1,1"), ("KEY_BACKPACK_1", "Amulet,1,1"));
            game.Run("click World/Cave OnMapClick", "click Canvas/MapExplainPanel OnExploreMapClick", "wait 2");
            Assert.Contains("Find:Bandit | ", game.Text(Log));
            Assert.EndsWith("You dead explore fail!", game.Text(Log));
            // The Amulet revives the player at 80 HP, the key is kept, and the Cave cools down
            // with nothing found.
            Assert.Equal(80, game.People.HP);
            Assert.Equal(1, game.Count("CaveKey"));
            Assert.Equal(Map.Status.Cooling, game.Get<Map>("World/Cave").status);
            Assert.Empty(game.Get<Map>("World/Cave").triggerFindresources);
            Assert.True(game.Active("Canvas/ExporePanel/resultBtnObj"));
        }
    }
}
