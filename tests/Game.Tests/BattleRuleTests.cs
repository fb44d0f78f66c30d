/*
 * Checks battle and screen rules through the Play base class. Battle tests start with StartBattle,
 * sometimes with a comma-separated id list, then use skills or act on monsters directly. Screen
 * tests seed a saved profile with Boot and drive scenes with Run steps such as "load", "wait" and
 * "tap". Time is run after attacks and scene changes so that their coroutines finish before the
 * asserts. The asserts read labels, the fields of units and skills, and SavedProfile.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Rules of the battle: monsters' buffs, debuffs and skills, the player's skills and their
    /// targets, the skill buttons' text.
    /// </summary>
    public class BattleRuleTests : Play
    {
        [Fact]
        public void SupportMonsterBuffsAlliesUntilItSleepsOrDies()
        {
            // The label shows the golem's base 2~3 with the drummer's +1 apart; damageMin and
            // damageMax hold the sum, 3~4, while the buff is on.
            GameController game = StartBattle(3);
            Enemy golem = game.enemies[0];
            Enemy drummer = game.enemies[1];
            Assert.Equal("Damage : 2~3[fffc00](+1)[-]", golem.damageLabel.text);
            // A sleeping drummer withdraws the bonus; after both ReturnToActive calls below, it is
            // back.
            drummer.InactiveForOneTurn();
            Assert.Equal(new[] { 2, 3 }, new[] { golem.damageMin, golem.damageMax });
            drummer.ReturnToActive();
            drummer.ReturnToActive();
            Assert.Equal(new[] { 3, 4 }, new[] { golem.damageMin, golem.damageMax });
            // No time runs before the assert, so the bonus must already be gone by the time
            // StartCoroutine returns.
            drummer.StartCoroutine(drummer.TakeDamage(10));
            Assert.Equal("Damage : 2~3", golem.damageLabel.text);
        }

        [Fact]
        public void DebuffStopsAtTheBuffAndLastsOneAttack()
        {
            GameController game = StartBattle(3);
            Enemy golem = game.enemies[0];
            // A debuff of 5 on 3~4 stops at 1~1, which IsDamageZero reports as true; RemoveDebuff
            // restores 3~4.
            golem.AddDebuff(5);
            Assert.Equal(new[] { 1, 1 }, new[] { golem.damageMin, golem.damageMax });
            Assert.True(golem.IsDamageZero());
            golem.RemoveDebuff();
            Assert.Equal(new[] { 3, 4 }, new[] { golem.damageMin, golem.damageMax });

            Enemy beetle = game.enemies[2];
            // Zeroed damage lasts one attack: that attack leaves the player's hp as it was, and
            // afterwards IsDamageZero is false again.
            beetle.SetDamageZero();
            Assert.Equal("Damage: 0", beetle.damageLabel.text);
            int hp = Find<Player>("Controller").hp;
            beetle.StartCoroutine(beetle.Attack());
            Engine.Run(1.5f);
            Assert.Equal(hp, Find<Player>("Controller").hp);
            Assert.False(beetle.IsDamageZero());
        }

        [Fact]
        public void MonsterSkillsActByTheirRange()
        {
            GameController game = StartBattle(5);
            Player player = Find<Player>("Controller");
            Enemy ghost = game.enemies[1];
            Enemy bat = game.enemies[2];
            // After one attack each, the ghost has grown to 2~3 and its label to 3, and the
            // player's mp is 3; hp is checked as a range because the hit is rolled.
            ghost.StartCoroutine(ghost.Attack());
            bat.StartCoroutine(bat.Attack());
            Engine.Run(1.5f);
            Assert.Equal(new[] { 2, 3 }, new[] { ghost.damageMin, ghost.damageMax });
            Assert.Equal(3, player.mp);
            Assert.InRange(player.hp, 8, 9);
            Assert.Equal("Damage: 3[909090] (+1 damage each attack)[-]", ghost.skillLabel.text);
        }

        [Fact]
        public void IceHitsForItsRollLessItsOwnHp()
        {
            GameController game = StartBattle(6);
            Player player = Find<Player>("Controller");
            Enemy witch = game.enemies[0];
            // At 20 hp the witch's roll less 20 is not above zero, so the player keeps 10.
            witch.hp = 20;
            witch.StartCoroutine(witch.Attack());
            Engine.Run(1.5f);
            Assert.Equal(10, player.hp);
            // At 1 hp the zeroed attack does nothing, and the next one takes the player from 10 to
            // between 1 and 3.
            witch.hp = 1;
            witch.SetDamageZero();
            witch.StartCoroutine(witch.Attack());
            Engine.Run(1.5f);
            Assert.Equal(10, player.hp);
            witch.StartCoroutine(witch.Attack());
            Engine.Run(1.5f);
            Assert.InRange(player.hp, 1, 3);
        }

        [Fact]
        public void AreaAndHalvingSkillsWithTheDamageUpgrade()
        {
            GameController game = StartBattle(2, "2,4,13");
            // The first skill on the first monster leaves all three at 6, 1 and 2, so it reaches
            // past its target; the second skill then halves 6 to 3.
            Use(0, game.enemies[0]);
            Assert.Equal(new[] { 6, 1, 2 }, game.enemies.Select(e => e.hp).ToArray());
            Use(1, game.enemies[0]);
            Assert.Equal(3, game.enemies[0].hp);
        }

        [Fact]
        public void SelfSkillsHealRestoreAndSharpenTheOthers()
        {
            GameController game = StartBattle(0, "0,8,9,10,11");
            Player player = Find<Player>("Controller");
            // Self skills take a null target; their results are read off the player after each
            // use.
            Use(3, null);
            Assert.Equal(new[] { 15, 3 }, new[] { player.hp, player.mp });
            Use(1, null);
            Assert.Equal(5, player.mp);
            Use(4, null);
            Assert.Equal(new[] { 10, 8 }, new[] { player.hp, player.mp });
            // Sharpening gives the first skill a fixed 2~2 for one use: after it hits, leaving the
            // monster at 1, the skill is back at 1~2.
            Use(2, null);
            Assert.Equal(new[] { 2, 2 }, new[] { game.skills[0].minDamage, game.skills[0].maxDamage });
            Assert.Equal("2 Damage", game.skills[0].abilityLabel.text);
            Use(0, game.enemies[0]);
            Assert.Equal(new[] { 1, 2 }, new[] { game.skills[0].minDamage, game.skills[0].maxDamage });
            Assert.Equal(1, game.enemies[0].hp);
        }

        [Fact]
        public void SkillsTargetOnlyTheMonstersTheyCanAffect()
        {
            GameController game = StartBattle(3, "0,14");
            ActionController action = Find<ActionController>("Controller");
            // Only these five ids are pinned: true for -1 and 60, false for 10, 41 and 99.
            Assert.True(action.CheckSkillDamagePlayer(-1));
            Assert.True(action.CheckSkillDamagePlayer(60));
            Assert.False(action.CheckSkillDamagePlayer(10));
            Assert.False(action.CheckSkillDamagePlayer(41));
            Assert.False(action.CheckSkillDamagePlayer(99));

            // Tapping a skill marks the monsters it may target, and closing clears the marks; with
            // the third monster zeroed, the second skill marks only the first.
            Run("tap skill-00");
            Assert.Equal(new[] { true, true, true }, game.enemies.Select(e => e.isShowTargetEffect).ToArray());
            Run("tap closePanel");
            Assert.Equal(new[] { false, false, false }, game.enemies.Select(e => e.isShowTargetEffect).ToArray());
            game.enemies[2].SetDamageZero();
            Run("tap skill-01");
            Assert.Equal(new[] { true, false, false }, game.enemies.Select(e => e.isShowTargetEffect).ToArray());
        }

        [Fact]
        public void SkillTextShowsTheUpgradeAndBuffsOnlyTheirIds()
        {
            GameController game = StartBattle(0, "0,2,13");
            Skill spark = game.skills[0];
            Skill storm = game.skills[1];
            // [rrggbb]...[-] is colour markup: the upgrade's +1 is green beside 1~2, and only
            // abilityLabel wraps the range in black.
            Assert.Equal("[000000]1~2 Damage[-][00bb00] (+1) [-]", spark.abilityLabel.text);
            Assert.Equal("1~2 Damage[00bb00] (+1) [-]", spark.abilityDisLabel.text);
            // Two AddBuff(2) calls add 2 each to spark, taking 1~2 to 5~6, and nothing to storm;
            // the upgrade's +1 stays out of these fields.
            game.AddBuff(2);
            game.AddBuff(2);
            Assert.Equal(new[] { 5, 6 }, new[] { spark.minDamage, spark.maxDamage });
            Assert.Equal(new[] { 1, 1 }, new[] { storm.minDamage, storm.maxDamage });
            // DealMaxDamage raises the minimum to the maximum, 6~6; one RemoveBuff drops both
            // buffs, back to 1~2.
            game.DealMaxDamage();
            Assert.Equal(new[] { 6, 6 }, new[] { spark.minDamage, spark.maxDamage });
            game.RemoveBuff();
            Assert.Equal(new[] { 1, 2 }, new[] { spark.minDamage, spark.maxDamage });
        }
    }

    /// <summary>
    /// Rules of the shop, stage select and result screens.
    /// </summary>
    public class ScreenRuleTests : Play
    {
        [Fact]
        public void SkillShopSellsOnlyAffordableSkillsAfterTheirPredecessorAndSavesThemSorted()
        {
            Boot(p =>
            {
                p.IsNewProfile = 1;
                p.Skills = "0,2";
                p.Money = 120;
            });
            // Skill1 costs 100 (120 leaves 20), and the saved list is sorted to 0,1,2 even though
            // 1 was bought last.
            Run("load SkillPlayer", "wait 1", "tap Image Skill1", "tap Image Button_UpSkill");
            Assert.Equal("0,1,2", SavedProfile().Skills);
            Assert.Equal(20, SavedProfile().Money);
            // Skill3 at $200 is beyond the 20 left and gets no buy button, nor does Skill5;
            // GameObject.Find skips inactive objects, so null also covers a hidden button.
            Run("tap Image Skill3");
            Assert.Null(GameObject.Find("Image Button_UpSkill"));
            Assert.Equal("$ 200", Find<UILabel>("labelSkillCost").text);
            Run("tap Image Skill5");
            Assert.Null(GameObject.Find("Image Button_UpSkill"));
            // Even at a cost of -1, entry 3 still gets no buy button.
            DataManager.playerSkill.playerSkillList[3].UpgradeCost = -1;
            Run("tap Image Skill3");
            Assert.Null(GameObject.Find("Image Button_UpSkill"));
        }

        [Fact]
        public void StageSelectOpensAtTheFirstUnclearedStageOrTheLastOne()
        {
            Boot(p =>
            {
                // Stage 0 saved plus stage 1 at progress 0 opens the menu at 1 - 2 with Next
                // disabled; with 0, 1 and 2 saved, it opens at the last stage, 1 - 3.
                Saved(0)(p);
                p.stageProgressList.Add(new StageProgress { ID = 1, Part = 0, Progress = 0 });
            });
            Run("load MainMenu", "wait 1");
            Assert.Equal("1 - 2", Find<UILabel>("labelStage").text);
            Assert.False(Find<UIButton>("Image Button_Next").isEnabled);
            WriteProfile(Saved(0, 1, 2));
            Run("load MainMenu", "wait 1");
            Assert.Equal("1 - 3", Find<UILabel>("labelStage").text);
            Assert.True(Find<UIButton>("Image Button_Back").isEnabled);
        }

        [Fact]
        public void ReplayPaysATenthAndNoBonusAfterTheBonusRound()
        {
            Boot(Saved(0));
            // Stage 0 is already saved, so this win is a replay: at round 3 it pays 10 and no
            // bonus.
            CurrentStageInfo.SettingStage(0, DataManager.stage.stageList[0]);
            ResultController.isWin = true;
            ResultController.currentRound = 3;
            Run("load Result", "wait 0.5");
            Assert.Equal("10", Find<UILabel>("LabelReward").text);
            Assert.Equal("0", Find<UILabel>("LabelBonus").text);
            Assert.Equal(10, SavedProfile().Money);
        }

        [Fact]
        public void LossMovesTheButtonsAndSavesNothing()
        {
            // After a loss, the buttons sit at -75 and 75, no progress is saved, and Replay leads
            // to GamePlay.
            Boot(Saved());
            CurrentStageInfo.SettingStage(0, DataManager.stage.stageList[0]);
            Run("load Result", "wait 0.5");
            Assert.True(GameObject.Find("PanelBoxLose").activeSelf);
            Assert.Null(GameObject.Find("PanelWin"));
            Assert.Equal(-75f, Find<UIButtonOffset>("Image Button_Replay").mPos.x);
            Assert.Equal(75f, GameObject.Find("Image Button_Menu").transform.localPosition.x);
            Assert.Empty(SavedProfile().stageProgressList);
            Run("tap Image Button_Replay", "wait 1.5");
            Assert.Equal("GamePlay", Scene);
        }

        [Fact]
        public void WinAtAPartsEndTellsTheNextChapter()
        {
            // Winning stage 2 with stages 0 and 1 saved ends a part, so Menu leads to the story
            // before part two.
            Boot(Saved(0, 1));
            CurrentStageInfo.SettingStage(2, DataManager.stage.stageList[2]);
            ResultController.isWin = true;
            Run("load Result", "wait 0.5", "tap Image Button_Menu", "wait 1.5");
            Assert.Equal("Story_2BeforePartTwo", Scene);
            Assert.Equal(1, MainMenu.partSelected);
        }
    }
}
