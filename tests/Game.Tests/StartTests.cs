/*
 * Tests the start of a game and the systems that run over it. These cover the character panel and
 * its name rules, continuing a save, the clock, body stats and HP, catching a cold, settings and
 * pauses, Chinese texts and the out-of-gas prompt. Tests of persistence save through the settings
 * panel, Restart the session on the same file and read the restored state back. The saved time of
 * day counts tenths of an hour, one unit per second at normal speed and 240 per day; for example,
 * 125 is 12:30.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void NewGameStartsTheChosenCharacterWithItsResourcesSaved()
        {
            var game = new GameSession();
            // The simple toggle is saved as KEY_SIMPLE 1.
            game.Run("set Canvas/CharacterPanel/simpleToggle true");
            // The padded name is stored trimmed; character 1 is the Worker, with its own starting
            // backpack.
            game.NewGame("  Bob ", character: 1, tutorial: true);
            Assert.False(game.Active("Canvas/CharacterPanel"));
            Assert.True(game.Active("World/Worker"));
            Assert.False(game.Active("World/Chef"));
            Assert.Equal(new[] { "Wood,5", "Iron,4", "Water,1" }, game.Backpack());
            Assert.Equal("Bob", PlayerPrefs.GetString("KEY_PLAYER_NAME"));
            Assert.Equal(1, PlayerPrefs.GetInt("KEY_CHARACTER_INDEX"));
            Assert.Equal(1, PlayerPrefs.GetInt("KEY_SIMPLE"));
            // Each slot is saved under its own key as soon as the game starts.
            Assert.StartsWith("Wood,5", PlayerPrefs.GetString("KEY_BACKPACK_0"));
            Assert.StartsWith("Water,1", PlayerPrefs.GetString("KEY_BACKPACK_2"));
            // 教程暂停游戏，直到点击开始
            Assert.True(game.Active("Canvas/TeachingPanel/startBtnObj"));
            Assert.False(game.Active("Canvas/TeachingPanel/closeBtnObj"));
            // While the tutorial pauses the game, five seconds pass without moving the clock;
            // after start, the same five seconds add 5 units, giving 00:30.
            game.Run("wait 5");
            Assert.Equal("00:00", game.Text("Canvas/TopPanel/timeTxt"));
            game.Run("click Canvas/TeachingPanel/startBtnObj", "wait 5");
            Assert.False(game.Active("Canvas/TeachingPanel"));
            Assert.Equal("00:30", game.Text("Canvas/TopPanel/timeTxt"));
        }

        [Fact]
        public void NamesEmptyOrOverSixCharactersAreRefused()
        {
            var game = new GameSession();
            // An all-blank name, a seven-letter one and one of eight letters after trimming are
            // all refused. No life starts, so the key stays unset and the default -1 comes back.
            foreach (var bad in new[] { "   ", "Abcdefg", " Abcdefgh " })
            {
                game.NewGame(bad);
                Assert.True(game.Active("Canvas/CharacterPanel"));
                Assert.False(game.Active("World/Chef"));
                Assert.Equal(-1, PlayerPrefs.GetInt("KEY_HAVE_SURVIVAL_LIFE", -1));
            }
            // Character 0's description stays on the panel.
            Assert.Equal("Chef: cooks twice the food", game.Text("Canvas/CharacterPanel/characterDescribeTxt"));
            // Six letters after trimming is accepted and stored trimmed.
            game.NewGame(" Abcdef ");
            Assert.False(game.Active("Canvas/CharacterPanel"));
            Assert.Equal("Abcdef", PlayerPrefs.GetString("KEY_PLAYER_NAME"));
        }

        [Fact]
        public void ContinueRestoresTheSavedGame()
        {
            var game = new GameSession(save: GameSession.Saved(("KEY_CHARACTER_INDEX", 1), ("KEY_SURVIVAL_DAY_COUNT", 3), ("KEY_TIME_IN_DAY", 125f),
                ("KEY_PLAYER_POSITION", "(2.5, 1.5, 0.0)"), ("KEY_HP", 70f), ("KEY_SATIETY", 50f), ("KEY_THIRSTY", 40f), ("KEY_FATIGUE", 30f),
                ("KEY_ADDITIONAL_STATUS", 1), ("KEY_DOGBOW", 60f), ("KEY_PARTNER_DOG", "10_20_30_40_50_60_70_80"), ("KEY_VEHICLE_USE", "Car"),
                ("KEY_EQUIPMENT_1", "Jacket,1,0.5,"), ("KEY_WEAPON_2", "Knife,1,1,"), ("KEY_BACKPACK_0", "Can,3,1,"), ("KEY_BACKPACK_1", "Gas,7,1,"),
                ("KEY_TASK_RECEIVE", "Camp-T1")));
            // The game saves its own state over the seeded one, so the restart checks what the
            // game itself writes.
            game.Run("wait 1", "click Canvas/SettingPanel OnSaveData");
            game.Restart();
            game.Run("wait 0.02");
            Assert.False(game.Active("Canvas/CharacterPanel"));
            Assert.True(game.Active("World/Worker"));
            Assert.Equal("Day 3", game.Text("Canvas/TopPanel/dayTxt"));
            // 125 + 1 second = 126 units, which is 12:36.
            Assert.Equal("12:36", game.Text("Canvas/TopPanel/timeTxt"));
            Assert.Equal(new Vector3(2.5f, 1.5f, 0), game.People.transform.localPosition);
            // The World is shifted by minus the player's position, keeping the player centred.
            Assert.Equal(new Vector3(-2.5f, -1.5f, 0), Host.Shell.Find("World").transform.localPosition);
            Assert.Equal(70f, game.People.HP);
            // About one second of play moves satiety and fatigue slightly from 50 and 30.
            Assert.InRange(game.People.satiety, 49.8f, 49.95f);
            Assert.InRange(game.People.fatigue, 30f, 30.1f);
            // Status 1 comes back as the Cold flag.
            Assert.Equal("Cold |", game.Text("Canvas/TopPanel/additionalStatusTxt").Trim());
            Assert.Equal(new[] { "Can,3", "Gas,7" }, game.Backpack());
            Assert.Equal("Jacket", game.Get<Item>("Canvas/EquipmentPanel/ClothesItem").resourceObj.name);
            Assert.Equal("Knife", game.Get<Item>("Canvas/EquipmentPanel/MeleeWeapon").resourceObj.name);
            // The saved vehicle puts the player back in the car, so the car is hidden from the
            // map.
            Assert.True(game.People.IsInVehicle());
            Assert.False(game.Active("World/Car"));
            Assert.Equal(80, game.People.GetDog().maxLoyal);
            Assert.True(game.Active("Canvas/dogHouseBtn"));
            game.Run("click Canvas/TaskPanel OnTaskOpenClick");
            Assert.Equal("Firewood", game.Text("Canvas/TaskPanel/itemsGridTF/Camp-T1/taskNameTxt"));
        }

        [Fact]
        public void ASaveOnACommaDecimalSystemComesBackWhole()
        {
            // Under de-DE the decimal separator is a comma, while the seeded save uses points.
            var game = new GameSession(culture: "de-DE", save: GameSession.Saved(("KEY_PLAYER_POSITION", "(2.55, 1.45, 0.0)"),
                ("KEY_BACKPACK_0", "Knife,1,0.5,"), ("KEY_BACKPACK_1", "Gas,7,1,")));
            // Saving and reloading under this culture must keep the position, the counts and the
            // 0.5 in the Knife's slot string, which shows as the slot's fill amount.
            game.Run("wait 0.1", "click Canvas/SettingPanel OnSaveData");
            game.Restart();
            game.Run("wait 0.02");
            Assert.Equal(new Vector3(2.55f, 1.45f, 0), game.People.transform.localPosition);
            Assert.Equal(new[] { "Knife,1", "Gas,7" }, game.Backpack());
            Assert.Equal(0.5f, game.Get<Item>("Canvas/BackpackPanel/Item0").completeImg.fillAmount);
        }

        [Fact]
        public void TimeRunsTheClockTheDayAndTheBody()
        {
            var game = new GameSession(save: GameSession.Saved(("KEY_TIME_IN_DAY", 175f)));
            game.Run("wait 0.02");
            var top = game.Get<UI_TopPanel>("Canvas/TopPanel");
            // 175 units is 17:30 in the daytime color; ten seconds later, 185 is 18:30 in the
            // night color.
            Assert.Equal("17:30", game.Text("Canvas/TopPanel/timeTxt"));
            Assert.Equal(top.daytimeDayColor, top.timeImg.color);
            game.Run("wait 10");
            Assert.Equal("18:30", game.Text("Canvas/TopPanel/timeTxt"));
            Assert.Equal(top.nightDayColor, top.timeImg.color);
            // Sixty more seconds take 245 past 240 to 5: Day 2 at 00:30, with the dial filled to
            // 5/240.
            game.Run("wait 60");
            Assert.Equal("Day 2", game.Text("Canvas/TopPanel/dayTxt"));
            Assert.Equal("00:30", game.Text("Canvas/TopPanel/timeTxt"));
            Assert.Equal(5f / 240, top.timeImg.fillAmount, 3);
            Assert.InRange(game.People.satiety, 91.5f, 91.8f);
            Assert.InRange(game.People.thirsty, 93.7f, 93.9f);
            Assert.InRange(game.People.fatigue, 3.1f, 3.2f);
            Assert.Equal(game.People.satiety / 100, top.satietyImage.fillAmount, 3);
            // The number stays hidden until asked for.
            Assert.Null(game.Text("Canvas/TopPanel/satietyText"));
            game.Run("click Canvas/TopPanel OnShowValueClick 1");
            // The value is shown truncated, 91 for anything between 91.5 and 91.8, and it hides
            // again within two seconds.
            Assert.Equal("91", game.Text("Canvas/TopPanel/satietyText"));
            game.Run("wait 2");
            Assert.Null(game.Text("Canvas/TopPanel/satietyText"));
        }

        [Fact]
        public void HpFallsWithoutFoodOrWaterAndRegeneratesOnlyWhenFedAndWell()
        {
            (float hp, string status) After(params (string, object)[] values)
            {
                // Each case starts from 50 HP, adds the given entries and reads HP after 0.9
                // seconds.
                var game = new GameSession(save: GameSession.Saved(new[] { ("KEY_HP", (object)50f) }.Concat(values).ToArray()));
                game.Run("wait 0.9");
                return (game.People.HP, game.Text("Canvas/TopPanel/additionalStatusTxt"));
            }
            // 1 秒内 4 次结算
            Assert.Equal(46f, After(("KEY_SATIETY", 0f)).hp, 1);
            // Four ticks of -1 with no satiety give 46, and -2 with neither satiety nor thirst
            // give 42; fed and well, +0.4 per tick gives 51.6.
            Assert.Equal(42f, After(("KEY_SATIETY", 0f), ("KEY_THIRSTY", 0f)).hp, 1);
            Assert.Equal(51.6f, After().hp, 1);
            // A cold, fatigue of 60 or satiety of 59 each stop regeneration, so HP stays at 50.
            Assert.Equal(50f, After(("KEY_ADDITIONAL_STATUS", 1)).hp, 1);
            Assert.Equal(50f, After(("KEY_FATIGUE", 60f)).hp, 1);
            Assert.Equal(50f, After(("KEY_SATIETY", 59f)).hp, 1);
        }

        [Fact]
        public void ColdIsCaughtOnlyWhenTemperatureAndWarmthStayBelow18()
        {
            bool Cold(params (string, object)[] values)
            {
                // Seed 2 fixes the chances; every weather is set to -2 degrees and a full
                // 240-second day is played.
                var game = new GameSession(seed: 2, save: GameSession.Saved(values));
                game.Get<WeatherController>("WeatherController").weatherTemperatures = new[] { -2f, -2f, -2f, -2f };
                game.Run("wait 240");
                return (game.People.additionalStatus & People.AdditionalStatus.Cold) != 0;
            }
            // 每 2 秒 0.8% 的机会感冒
            Assert.False(Cold(("KEY_EQUIPMENT_0", "Cap,1,1,"), ("KEY_EQUIPMENT_1", "Jacket,1,1,"), ("KEY_EQUIPMENT_2", "Jeans,1,1,")));
            // Cap, Jacket and Jeans together keep the player from a cold; the Jacket alone does
            // not.
            Assert.True(Cold(("KEY_EQUIPMENT_1", "Jacket,1,1,")));

            // People takes its first reading in its Start, before any Update: the temperature
            // already holds for the saved hour (14:00, the warmest)
            new GameSession(save: GameSession.Saved(("KEY_TIME_IN_DAY", 140f)));
            // The scene is loaded and the loop is run for zero time, so only start-up work happens
            // before the reading.
            UnityEngine.SceneManagement.SceneManager.LoadScene(Host.Shell.SceneName);
            EngineLoop.Run(0);
            var weather = WeatherController.Instance;
            float first = weather.timeTemperature;
            // The first reading equals today's base temperature plus the full swing, to three
            // decimals.
            Assert.Equal(weather.weatherTemperatures[(int)weather.todayWeather] + weather.temperatureSwing, first, 3);
        }

        [Fact]
        public void SettingsPauseShowTheGameKeepChoicesAndExitSaving()
        {
            var game = new GameSession();
            // Before a game starts, the version shows and the Shop button is interactable.
            Assert.Equal("1.0.0", game.Text("Canvas/versionNumberTxt"));
            Assert.True(game.Get<UnityEngine.UI.Button>("World/Shop").interactable);
            // The difficulty toggle gives the Survival difficulty checked below.
            game.Run("set Canvas/CharacterPanel/difficultyToggle true");
            game.NewGame();
            game.Run("click Canvas/SettingPanel OnOpenSettingPanel");
            // Opening settings pauses the game.
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("Survival", game.Text("Canvas/SettingPanel/difficultyTxt"));
            Assert.Equal("Chef", game.Text("Canvas/SettingPanel/occupationTxt"));
            // A colorSlider value of 102 becomes an overlay alpha of 102 / 255 = 0.4; muting sound
            // also mutes the character's own AudioSource.
            game.Run("set Canvas/SettingPanel/musicToggle false", "click Canvas/SettingPanel OnChangeMusic",
                "set Canvas/SettingPanel/soundToggle false", "click Canvas/SettingPanel OnChangeSound",
                "set Canvas/SettingPanel/colorSlider 102", "click Canvas/SettingPanel OnColorChange", "click Canvas/SettingPanel OnSaveData");
            Assert.True(game.Get<AudioSource>("AudioController/musicAudio").mute);
            Assert.True(game.Get<AudioSource>("World/Chef").mute);
            Assert.Equal(0.4f, game.Get<UnityEngine.UI.Image>("Canvas/colorImg").color.a, 3);
            Assert.Equal("Save Finish", game.Text("Canvas/SettingPanel/saveFinishTxt"));
            // Opened from settings, the tutorial offers close, not start.
            game.Run("click Canvas/SettingPanel OnGameDescriptionClick");
            Assert.True(game.Active("Canvas/TeachingPanel/closeBtnObj"));
            Assert.False(game.Active("Canvas/TeachingPanel/startBtnObj"));
            game.Run("click Canvas/TeachingPanel/closeBtnObj", "click Canvas/SettingPanel OnCloseSettingPanel");
            Assert.Equal(1, Time.timeScale);

            game.Restart();
            // Ten seconds after the restart, the color and mutes have been restored from the save.
            game.Run("wait 10");
            Assert.Equal(0.4f, game.Get<UnityEngine.UI.Image>("Canvas/colorImg").color.a, 3);
            Assert.True(game.Get<AudioSource>("AudioController/musicAudio").mute);
            Assert.True(game.Get<AudioSource>("World/Chef").mute);
            // Exiting requests a quit and saves, so the stored time is the ten seconds just
            // played.
            game.Run("click Canvas/SettingPanel OnExitGame");
            Assert.True(Application.quitRequested);
            Assert.InRange(PlayerPrefs.GetFloat("KEY_TIME_IN_DAY"), 10f, 10.1f);
        }

        [Fact]
        public void PausesRestoreTheEarlierTimeScale()
        {
            var game = new GameSession(save: GameSession.Saved());
            // A sleep value of 12 on the slider runs the game at 20 times speed.
            game.Run("wait 0.02", "click Canvas/SleepPanel OnOpenSleepPanel", "set Canvas/SleepPanel/sleepTimeSlider 12", "click Canvas/SleepPanel OnTimeChangeSlider", "click Canvas/SleepPanel OnSleepClick");
            Assert.Equal(20, Time.timeScale);
            // Opening and closing settings returns to 20, not to 1.
            game.Run("click Canvas/SettingPanel OnOpenSettingPanel", "click Canvas/SettingPanel OnCloseSettingPanel");
            Assert.Equal(20, Time.timeScale);
            // The pause panel stops time, and closing it also returns to 20.
            game.Run("click Canvas/ClickPanel OnOpenPausePanel");
            Assert.Equal("Click Continue", game.Text("Canvas/ClickPanel/showTxt"));
            Assert.Equal(0, Time.timeScale);
            game.Run("click Canvas/ClickPanel OnClosePausePanel");
            Assert.Equal(20, Time.timeScale);
        }

        [Fact]
        public void ChineseSystemShowsChineseTexts()
        {
            // The zh-CN culture selects the Chinese texts.
            var game = new GameSession(culture: "zh-CN");
            game.Run("set Canvas/CharacterPanel/simpleToggle true");
            game.NewGame("小明", character: 1);
            game.Run("click Canvas/SettingPanel OnOpenSettingPanel", "click Canvas/SettingPanel OnSaveData");
            Assert.Equal("简单难度", game.Text("Canvas/SettingPanel/difficultyTxt"));
            Assert.Equal("工人", game.Text("Canvas/SettingPanel/occupationTxt"));
            Assert.Equal("存储完成", game.Text("Canvas/SettingPanel/saveFinishTxt"));
            // The weather line is one of four weather words followed by a whole Celsius
            // temperature.
            Assert.Matches("^(晴|多云|雨|雪) -?\\d+°C$", game.Text("Canvas/TopPanel/weatherTxt"));
            game.Run("click Canvas/SettingPanel OnCloseSettingPanel", "click Canvas/ClickPanel OnOpenPausePanel");
            Assert.Equal("点击继续", game.Text("Canvas/ClickPanel/showTxt"));
        }

        [Fact]
        public void OutOfGasPromptOutlivesTheEndOfTheMoveAndHidesAfterTwoSeconds()
        {
            // Only one Gas, so the trip to the Forest stops early.
            var game = new GameSession(save: GameSession.Saved(("KEY_VEHICLE_USE", "Car"), ("KEY_BACKPACK_0", "Gas,1,1,"), ("KEY_BACKPACK_1", "CarKey,1,1,")));
            game.Run("wait 0.02", "click World/Forest OnMapClick", "click Canvas/MapExplainPanel OnGotoMapClick");
            // The stop-move button shows while moving and hides once the car stops.
            Assert.True(game.Active("Canvas/stopMoveBtn"));
            game.Run("wait 0.5");
            Assert.False(game.Active("Canvas/stopMoveBtn"));
            // The prompt is still up after the move has ended, and the game runs at normal speed.
            Assert.Equal("Out of gas, the vehicle stopped", game.Text("Canvas/promptObj/promptTxt"));
            Assert.Equal(1, Time.timeScale);
            // OnLocationClick centres the map on the player again.
            game.Run("click Canvas OnLocationClick");
            Assert.Equal(-game.People.transform.localPosition, Host.Shell.Find("World").transform.localPosition);
            // Two seconds later the prompt has hidden.
            game.Run("wait 2");
            Assert.False(game.Active("Canvas/promptObj"));
        }
    }
}
