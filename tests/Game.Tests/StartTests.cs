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
            game.NewGame("  Bob ", character: 1);
            Assert.False(game.Active("Canvas/CharacterPanel"));
            Assert.True(game.Active("World/Worker"));
            Assert.False(game.Active("World/Chef"));
            Assert.Equal(5, game.Count("Wood"));
            Assert.Equal("Bob", PlayerPrefs.GetString("KEY_PLAYER_NAME"));
            Assert.StartsWith("Wood,5", PlayerPrefs.GetString("KEY_BACKPACK_0"));
        }
    }
}
