/*
 * Drives whole battles through the host's command lines (load, wait, tap) and checks the scenes,
 * labels and statics the game leaves behind. Each test boots its own profile through the Play
 * base, then either clicks in from the main menu or sets CurrentStageInfo and loads GamePlay or
 * Result directly. The game field is assigned inside a test before FightToTheEnd reads it, so that
 * helper only works after the GamePlay controller has been found. The waits let the game's timed
 * steps finish; shortening them can make an assertion run before a scene loads or a panel stops
 * moving.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The battle and its result, played on the GamePlay and Result scenes as the host builds them.
    /// </summary>
    public class BattleTests : Play
    {
        /// <summary>
        /// Null until a test that enters GamePlay assigns it, so FightToTheEnd must not run before
        /// that.
        /// </summary>
        private GameController game;

        /// <summary>
        /// Looked up again on every read, so it follows whatever Player sits on the current scene's
        /// "Controller" object; reading it when no such object exists fails inside Find.
        /// </summary>
        private Player Player
        {
            get { return Find<Player>("Controller"); }
        }

        /// <summary>
        /// Spark at the first living enemy until the last one dies, waiting out enemy turns.
        /// </summary>
        private void FightToTheEnd()
        {
            // The 200-pass cap bounds the loop at about 100 seconds of game time (200 passes of
            // 0.5 s), so a battle that never ends cannot hang the test; the loop leaves early once
            // no enemy is alive.
            for (int i = 0; i < 200 && game.enemies.Any(e => e.alive); i++)
            {
                Enemy target = game.enemies.FirstOrDefault(e => e.alive);
                // When the tap on skill-00 reports false, no target is tapped and the pass only
                // waits.
                if (target != null && Commands.Tap("skill-00"))
                    Run("tap " + target.button.name);
                Run("wait 0.5");
            }
        }

        [Fact]
        public void StageZeroOpensWithItsDialogAndIsWonWithSpark()
        {
            Boot(p => p.IsNewProfile = 1);
            Run("load MainMenu", "wait 1", "tap Image Button_Play", "wait 0.5", "wait 0.1");
            Assert.Equal("GamePlay", Scene);
            game = Find<GameController>("Controller");
            // Compared against the first loaded dialog entry rather than a fixed string, so the
            // check follows the data.
            Assert.Equal(DataManager.dialog.dialogList[0].Say, Find<UILabel>("LabelConversation").text);
            // The order matters: FightToTheEnd always strikes the first living enemy, here the
            // Mushroom.
            Assert.Equal(new[] { "Mushroom", "Sprout" }, game.enemies.Where(e => e.alive).Select(e => e.entityName).ToArray());
            Run("wait 1.2", "tap PanelDialog", "wait 1.1");
            Assert.Equal("Mushroom", Find<UILabel>("LabelName").text);
            Run("tap PanelDialog", "wait 3.5");
            Assert.Equal("Clear stage in 3 rounds.", game.bonusRoundLB.text);
            FightToTheEnd();
            // The side panel has slid off once; an end started again each frame restarts its slide.
            Run("wait 1.75");
            Assert.Equal(new Vector3(1000f, 1000f, 0f), GameObject.Find("PanelRight").transform.localPosition);
            Run("wait 0.5");
            Assert.Equal("Result", Scene);
            Assert.True(ResultController.isWin);
        }

        [Fact]
        public void SpentMagicStartsTheEnemyTurnAndTheLastRoundIsAnnounced()
        {
            game = StartBattle(4);
            Assert.Equal("Bat", game.enemies[1].entityName);
            // An enemy hp of 50 and a player hp of 40 keep both sides alive for three full rounds
            // and give a known start for the HP sum at the end.
            game.enemies[0].hp = 50;
            Player.hp = 40;
            for (int round = 1; round <= 3; round++)
            {
                // Captured before the inner loop because each Use spends magic and Player.mp would
                // shrink while the loop runs; spending all of it is what hands the turn to the
                // enemies.
                int mp = Player.mp;
                for (int i = 0; i < mp; i++)
                    Use(0, game.enemies[0]);
                Run("wait 5");
                // After each enemy turn the round counter equals this round's number and magic is
                // back at 3.
                Assert.Equal(round, ResultController.currentRound);
                Assert.Equal(3, Player.mp);
            }
            Assert.Equal(3, log.Count(l => l == "[Monster] Attack player's MP 2 Damage"));
            // The damage is the fifth space-separated word of each HP attack line, so HP lines
            // with 4 and 6 damage must leave the player at 30.
            Assert.Equal(40 - Player.hp, log.Where(l => l.StartsWith("[Monster] Attack player's HP")).Sum(l => int.Parse(l.Split(' ')[4])));
            Assert.Equal("Final Round !!", game.bonusRoundLB.text);
            Assert.True(game.bonusRoundLB.gameObject.activeSelf);
        }

        [Fact]
        public void PotionsRestoreAndRunOut()
        {
            Boot(p =>
            {
                p.IsNewProfile = 1;
                p.HpPotionAmount = 1;
            });
            CurrentStageInfo.SettingStage(0, DataManager.stage.stageList[0]);
            // Both potion buttons are tapped once each, with no wait between.
            Run("load GamePlay", "wait 0.1", "tap UseHpButton", "tap UseMpButton");
            Assert.Equal("15", Find<UILabel>("LabelHP").text);
            Assert.Equal("8", Find<UILabel>("LabelMP").text);
            // The single HP potion is spent, so its button is disabled and its count reads 0.
            Assert.False(Find<UIButton>("UseHpButton").isEnabled);
            Assert.Equal("0", Find<UILabel>("LabelHpPotion").text);
            // Read back from the file, so using a potion saves the profile straight away.
            Assert.Equal(0, SavedProfile().HpPotionAmount);
            Assert.Equal(2, SavedProfile().MpPotionAmount);
        }

        [Fact]
        public void PauseFreezesTimeAndRestartAsksFirst()
        {
            game = StartBattle(0);
            Run("tap PauseButton", "wait 0.6");
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("1 - 1", Find<UILabel>("LabelStage").text);
            // Restart first asks for confirmation; answering no closes the pause and puts time
            // back to 1.
            Run("tap Image Button_Restart");
            Assert.Equal("RESTART ?", Find<UILabel>("LabelTopic").text);
            Run("tap Image Button_no");
            Assert.Equal(1f, Time.timeScale);
            Run("tap PauseButton", "tap Image Button_Resume", "wait 0.6");
            Assert.Equal(1f, Time.timeScale);
            Run("tap PauseButton", "tap Image Button_Restart", "tap Image Button_no", "wait 0.6");
            Assert.Equal(1f, Time.timeScale);
            // Leaving for the menu also restores the time scale, so the main menu is not left
            // frozen.
            Run("tap PauseButton", "wait 0.6", "tap Image Button_Menu", "tap Image Button_yes");
            Assert.Equal("MainMenu", Scene);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void FirstWinPaysRewardAndBonusSavesProgressAndGoesNext()
        {
            Boot(p => p.IsNewProfile = 1);
            CurrentStageInfo.SettingStage(0, DataManager.stage.stageList[0]);
            // Set directly so the Result scene behaves as after a win without fighting.
            ResultController.isWin = true;
            Run("load Result", "wait 0.5");
            Assert.Equal("100", Find<UILabel>("LabelReward").text);
            Assert.Equal("50", Find<UILabel>("LabelBonus").text);
            // The 100 reward plus the 50 bonus, saved as soon as the result is shown.
            Assert.Equal(150, SavedProfile().Money);
            Assert.Equal(1, SavedProfile().stageProgressList.Single(s => s.ID == 0).Progress);
            Run("tap Image Button_Share", "wait 0.2");
            Assert.Equal("Connection Succeeded", Find<UILabel>("labelStatusSocial").text);
            // Sharing pays another 50, bringing the saved money from 150 to 200.
            Assert.Equal(200, SavedProfile().Money);
            Run("tap Image Button_Next", "wait 1.5");
            Assert.Equal("GamePlay", Scene);
            Assert.Equal(1, CurrentStageInfo.currentStageInfo.ID);
        }
    }
}
