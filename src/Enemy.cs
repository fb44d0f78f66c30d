/*
 * Runs one enemy in a turn-based fight: it holds hp, a damage range and a numeric skillType that
 * chooses its behavior. At Start it finds the controller, player and audio components. For
 * skillType 10–19 it pushes its skillEffect as a standing buff onto the other enemies, and for
 * 30–39 onto enemies[0]. Buffs, debuffs and a one-turn zero-damage flag all change
 * damageMin/damageMax in place, and each change ends in UpdateUI. Attack branches on skillType,
 * then gives debuffs back and clears the zero flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Enemy : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel typeLabel;
    public UILabel skillLabel;
    public UILabel hpLabel;
    public UILabel damageLabel;
    public UILabel animPoint;
    public GameObject button;
    public UISprite spr;
    public string entityName;
    public string type;
    public string skill;
    public int hp;
    public int maxHp;
    public int damageMin;
    public int damageMax;
    public int skillEffect;
    public int skillType;
    public bool alive;
    public GameObject targetEffect;
    public GameObject deathEffect;
    public GameObject restoreEffect;
    private GameController game;
    private Player player;
    private AudioController sfx;
    /// <summary>
    /// Total of buff points currently folded into damageMin and damageMax; UpdateUI subtracts it to
    /// show base damage and prints it separately.
    /// </summary>
    private int buff;
    /// <summary>
    /// Amount AddDebuff actually took off damageMin and damageMax, kept so RemoveDebuff can give
    /// back exactly that much.
    /// </summary>
    private int debuffMin;
    private int debuffMax;
    private int myBuff;
    [HideInInspector]
    public bool inactive;
    /// <summary>
    /// Set by SetDamageZero; while true, attacks deal 0, and the end of the next full Attack clears
    /// it.
    /// </summary>
    private bool needSetBackToDamage;
    public bool isShowTargetEffect = false;
    [HideInInspector]
    public List<Enemy> enemyBuffList = new List<Enemy>();
    // Use this for initialization
    public virtual void Start()
    {
        deathEffect.SetActive(false);
        // Start needs scene objects named Controller (carrying GameController and Player) and BGM
        // (carrying AudioController).
        game = (GameController)GameObject.Find("Controller").GetComponent(typeof(GameController));
        player = (Player)GameObject.Find("Controller").GetComponent(typeof(Player));
        sfx = (AudioController)GameObject.Find("BGM").GetComponent(typeof(AudioController));
        animPoint.gameObject.SetActive(false);
        myBuff = skillEffect; // keep the initial skill effect as this monster's buff value
        // Range 10–19 buffs every other enemy; 30–39 buffs only enemies[0]. Example: skillEffect 3
        // turns a 2–4 target into 5–7 with buff 3.
        if (skillType >= 10 && skillType <= 19)
        {
            foreach (Enemy e in game.enemies)
            {
                if (e == this) continue;

                e.AddBuff(myBuff, this);
                e.UpdateUI();
            }
        }
        else if (skillType >= 30 && skillType <= 39)
        {
            // There is no check against this, so an enemy sitting in slot 0 with a 30–39 skill
            // buffs itself.
            game.enemies[0].AddBuff(myBuff, this);
            game.enemies[0].UpdateUI();
        }
        UpdateUI();
    }

    public virtual bool IsDamageZero()
    {
        // Damage counts as zero when the flag is set, or when both ends sit at the floor: the buff
        // value if buffed, else 0.
        if (needSetBackToDamage) return true;

        if (buff > 0)
        {
            if (damageMax == buff && damageMin == buff) return true;
        }
        else
        {
            if (damageMax == 0 && damageMin == 0) return true;
        }
        return false;
    }

    public virtual void AddDebuff(int point)
    {
        // mimic
        if (skillType == 50 || skillType == 51) return;

        // min
        if (buff > 0)
            if (damageMin - buff - point < 0)
            {
                debuffMin += damageMin - buff;
                damageMin = buff;
            }
            else
            {
                debuffMin += point;
                damageMin -= point;
            }
        else if (damageMin - point < 0)
        {
            debuffMin += damageMin;
            damageMin = 0;
        }
        else
        {
            debuffMin += point;
            damageMin -= point;
        }

        // max
        if (buff > 0)
            if (damageMax - buff - point < 0)
            {
                debuffMax += damageMax - buff;
                damageMax = buff;
            }
            else
            {
                debuffMax += point;
                damageMax -= point;
            }
        else if (damageMax - point < 0)
        {
            debuffMax += damageMax;
            damageMax = 0;
        }
        else
        {
            debuffMax += point;
            damageMax -= point;
        }

        // clamp damage data
        if (damageMin < 0) damageMin = 0;
        if (damageMax < 0) damageMax = 0;

        UpdateUI();
    }

    public virtual void RemoveDebuff()
    {
        // Called at the end of every Attack, including the inactive branch, so a debuff lasts
        // until this enemy's next turn.
        damageMin += debuffMin;
        damageMax += debuffMax;
        debuffMin = 0;
        debuffMax = 0;
        UpdateUI();
    }

    public virtual void AddBuff(int point, Enemy buffEnemy)
    {
        // ice, darkness
        if (skillType == 53 || (skillType >= 60 && skillType <= 69)) return;

        // A null source skips tracking, so such a buff can be stacked freely and removed freely.
        if (buffEnemy)
        {
            if (enemyBuffList.Contains(buffEnemy)) return;
            enemyBuffList.Add(buffEnemy);
        }
        buff += point;
        damageMin += point;
        damageMax += point;
        UpdateUI();
    }

    public virtual void RemoveBuff(int point, Enemy buffEnemy)
    {
        // ice, darkness
        if (skillType == 53 || (skillType >= 60 && skillType <= 69)) return;

        if (buffEnemy)
        {
            // Removing a buff from an unlisted source does nothing. This way, going inactive and
            // then dying withdraws the buff only once.
            if (!enemyBuffList.Contains(buffEnemy)) return;
            enemyBuffList.Remove(buffEnemy);
        }
        damageMin -= point;
        damageMax -= point;
        buff -= point;
        UpdateUI();
    }

    public virtual void SetDamage(int point)
    {
        // Overwrites both ends without touching buff or debuff counters, so later RemoveBuff or
        // RemoveDebuff still add or subtract on top of the new value.
        damageMin = point;
        damageMax = point;
        UpdateUI();
    }

    public virtual void SetDamageZero()
    {
        // Damage values are left as they are; Attack reads the flag and forces the roll to 0.
        needSetBackToDamage = true;
        UpdateUI();
    }

    public virtual void InactiveForOneTurn()
    {
        // An inactive enemy's Attack only returns its debuffs. The flag stays set until
        // ReturnToActive, which also re-applies the buffs withdrawn here.
        inactive = true;
        spr.color = Color.gray;
        // skillType -1 marks a plain attacker with no skill.
        if (skillType != -1)
        {
            if (skillType >= 10 && skillType <= 19)
            {
                foreach (Enemy e in game.enemies)
                {
                    if (e == this) continue;
                    e.RemoveBuff(myBuff, this);
                }
            }
            else if (skillType >= 30 && skillType <= 39)
            {
                game.enemies[0].RemoveBuff(myBuff, this);
            }
        }
    }

    public virtual void ReturnToActive()
    {
        inactive = false;
        spr.color = Color.white;
        if (skillType != -1)
        {
            if (skillType >= 10 && skillType <= 19)
            {
                foreach (Enemy e in game.enemies)
                {
                    if (e == this) continue;
                    e.AddBuff(myBuff, this);
                }
            }
            else if (skillType >= 30 && skillType <= 39)
            {
                game.enemies[0].AddBuff(myBuff, this);
            }
        }
    }

    public virtual void Heal(int point)
    {
        if (alive)
        {
            // Hp is not capped at maxHp here.
            hp += point;
            sfx.PlaySound("incMonHP");
            UpdateUI();
        }
    }

    public virtual void RestoreHp()
    {
        if (alive)
        {
            // Cancelling the pending hide keeps the effect visible a full 0.5 s after each
            // restore.
            if (IsInvoking("StopRestoreEffect")) CancelInvoke("StopRestoreEffect");

            hp = maxHp;
            restoreEffect.SetActive(true);
            sfx.PlaySound("restoreHP");
            UpdateUI();
            Invoke("StopRestoreEffect", 0.5f);
        }
    }

    public virtual void MakeToDie()
    {
        Debug.Log("MakeToDie");
        hp = 0;
        alive = false;
    }

    public virtual IEnumerator TakeDamage(int point)
    {
        // The body runs only when the coroutine is iterated (StartCoroutine); hp drops on the
        // first step.
        hp -= point;
        StartCoroutine(PlayAnimPoint(point));
        if (hp <= 0)
        {
            // remove sprite buff
            if (skillType >= 10 && skillType <= 19)
            {
                foreach (Enemy e in game.enemies)
                {
                    if (e == this) continue;
                    e.RemoveBuff(myBuff, this);
                    e.UpdateUI();
                }
            }
            else if (skillType >= 30 && skillType <= 39)
            {
                game.enemies[0].RemoveBuff(myBuff, this);
                game.enemies[0].UpdateUI();
            }
            alive = false;
            hpLabel.text = 0 + string.Empty;
            deathEffect.SetActive(true);
            yield return new WaitForSeconds(1.0f);
            TweenPosition.Begin(gameObject, 0.8f, new Vector3(500, transform.localPosition.y, 0));
            yield return new WaitForSeconds(0.8f);
            gameObject.active = false;
        }
        UpdateUI();
    }

    public virtual IEnumerator Attack()
    {
        int randomDamage;
        // An inactive enemy returns here without clearing needSetBackToDamage, so the zero flag
        // carries into its next active turn.
        if (inactive)
        {
            RemoveDebuff();
            yield break;
        }

        if (skillType == -1)
        {
            // Each acting branch follows the same pattern: wait 0.8 s, lunge to x = -25 over 0.3
            // s, act, wait 0.5 s, tween back to 0.
            yield return new WaitForSeconds(0.8f);

            TweenPosition.Begin(gameObject, 0.3f, new Vector3(-25, transform.localPosition.y, 0));
            // A float drawn between the two ends and rounded. For 2–4, the values 2 and 4 each
            // come up about half as often as 3.
            randomDamage = Mathf.RoundToInt(Random.Range(damageMin * 1.0f, damageMax * 1.0f));
            if (needSetBackToDamage)
                randomDamage = 0;
            if (randomDamage > 0)
                player.TakeDamage(randomDamage);
            yield return new WaitForSeconds(0.5f);
            TweenPosition.Begin(gameObject, 0.3f, new Vector3(0, transform.localPosition.y, 0));
        }
        else if (skillType >= 0 && skillType <= 9)
        {
            yield return new WaitForSeconds(0.8f);

            TweenPosition.Begin(gameObject, 0.3f, new Vector3(-25, transform.localPosition.y, 0));

            // Skills 0–9 heal every other enemy by skillEffect; Heal ignores dead ones.
            foreach (Enemy e in game.enemies)
            {
                if (e == this) continue;
                e.Heal(skillEffect);
            }
            yield return new WaitForSeconds(0.5f);
            TweenPosition.Begin(gameObject, 0.3f, new Vector3(0, transform.localPosition.y, 0));
        }
        else if (skillType >= 10 && skillType <= 19)
        {
            // For 10–19 and 30–39 the turn itself does nothing; their effect is the standing buff
            // applied in Start.
            Debug.Log("[Leader,Savior] Increase Monster's damage " + myBuff + " Points");
        }
        else if (skillType >= 20 && skillType <= 29)
        {
            yield return new WaitForSeconds(0.8f);
            TweenPosition.Begin(gameObject, 0.3f, new Vector3(-25, transform.localPosition.y, 0));
            // Skills 20–29 heal only enemies[0], which may be this enemy.
            game.enemies[0].Heal(skillEffect);
            yield return new WaitForSeconds(0.5f);
            TweenPosition.Begin(gameObject, 0.3f, new Vector3(0, transform.localPosition.y, 0));
        }
        else if (skillType >= 30 && skillType <= 39)
        {
            Debug.Log("[Mentor] Increase leader's damage " + myBuff + " Points");
        }
        else if (skillType >= 40 && skillType <= 49)
        {
            yield return new WaitForSeconds(0.8f);
            TweenPosition.Begin(gameObject, 0.3f, new Vector3(-25, transform.localPosition.y, 0));
            player.ReduceMana(skillEffect);
            yield return new WaitForSeconds(0.5f);
            TweenPosition.Begin(gameObject, 0.3f, new Vector3(0, transform.localPosition.y, 0));
        }
        else if (skillType == 50)
        {
            // mimic leader
            yield return new WaitForSeconds(0.8f);
            TweenPosition.Begin(gameObject, 0.3f, new Vector3(-25, transform.localPosition.y, 0));
            // Mimic leader deals damage equal to the player's current hp.
            player.TakeDamage(player.hp);
            yield return new WaitForSeconds(0.5f);
            TweenPosition.Begin(gameObject, 0.3f, new Vector3(0, transform.localPosition.y, 0));
        }
        else if (skillType == 51)
        {
            // mimic monster
            yield return new WaitForSeconds(0.8f);
            TweenPosition.Begin(gameObject, 0.3f, new Vector3(-25, transform.localPosition.y, 0));
            // Mimic monster deals damage equal to its own current hp.
            player.TakeDamage(hp);
            yield return new WaitForSeconds(0.5f);
            TweenPosition.Begin(gameObject, 0.3f, new Vector3(0, transform.localPosition.y, 0));
        }
        else if (skillType == 52)
        {
            // song of soul
            // heal monster
            yield return new WaitForSeconds(0.8f);
            TweenPosition.Begin(gameObject, 0.3f, new Vector3(-25, transform.localPosition.y, 0));
            foreach (Enemy e in game.enemies)
            {
                if (e == this) continue;
                e.RestoreHp();
            }
            yield return new WaitForSeconds(0.5f);
            TweenPosition.Begin(gameObject, 0.3f, new Vector3(0, transform.localPosition.y, 0));
        }
        else if (skillType == 53)
        {
            // ice
            // release ice shards
            yield return new WaitForSeconds(0.8f);
            TweenPosition.Begin(gameObject, 0.3f, new Vector3(-25, transform.localPosition.y, 0));
            randomDamage = Mathf.RoundToInt(Random.Range(damageMin * 1.0f, damageMax * 1.0f));
            if (needSetBackToDamage)
                randomDamage = 0;
            // Own hp shields the player. Example: a roll of 6 with hp 4 deals 2, and any hp at or
            // above the roll deals nothing, matching the "(-hp)" label.
            int actualDamage = randomDamage - hp;
            if (actualDamage > 0)
                player.TakeDamage(actualDamage);
            yield return new WaitForSeconds(0.5f);
            TweenPosition.Begin(gameObject, 0.3f, new Vector3(0, transform.localPosition.y, 0));
        }
        else if (skillType >= 60 && skillType <= 69)
        {
            // evil spirit
            // deal damage + buff self
            yield return new WaitForSeconds(0.8f);
            TweenPosition.Begin(gameObject, 0.3f, new Vector3(-25, transform.localPosition.y, 0));
            // The zero flag only skips the hit; growth by skillEffect still happens every turn.
            if (!needSetBackToDamage)
            {
                randomDamage = Mathf.RoundToInt(Random.Range(damageMin * 1.0f, damageMax * 1.0f));
                if (randomDamage > 0)
                    player.TakeDamage(randomDamage);
            }
            // Growth goes straight into damageMin and damageMax rather than buff, so nothing ever
            // takes it back.
            damageMin += skillEffect;
            damageMax += skillEffect;
            yield return new WaitForSeconds(0.5f);
            TweenPosition.Begin(gameObject, 0.3f, new Vector3(0, transform.localPosition.y, 0));
        }
        // Ending here, any active turn clears the zero flag and returns its debuffs.
        if (needSetBackToDamage)
            needSetBackToDamage = false;
        RemoveDebuff();
        UpdateUI();
    }

    public virtual void UpdateUI()
    {
        // Appending string.Empty turns each value into a string for the label.
        nameLabel.text = entityName + string.Empty;
        typeLabel.text = type + string.Empty;
        skillLabel.text = skill + string.Empty;
        hpLabel.text = hp + string.Empty;
        // Modify from Monster Skill
        if (skillType >= 0 && skillType <= 9) skillLabel.text = "[ea0404]" + skill;
        else if (skillType >= 40 && skillType <= 49) skillLabel.text = "[28a6ff]" + skill;
        else if (skillType == 52) skillLabel.text = "[81ee00]" + skill;
        else if (skillType == 53) skillLabel.text = "Damage: " + damageMax + "[a200ff] (-" + hp + "[a200ff] )";
        else if (skillType >= 60 && skillType <= 69) skillLabel.text = "Damage: " + damageMax + "[909090] (" + DataManager.monsterSkill.monsterSkillList[skillType].Description + ")[-]";

        // Shows damage net of buff. Example: buff 3 with damage 5–7 shows "Damage : 2~4", then
        // "(+3)" is appended below.
        if (damageMin == damageMax)
            damageLabel.text = "Damage : " + (damageMax - buff);
        else
            damageLabel.text = "Damage : " + (damageMin - buff) + "~" + (damageMax - buff);

        // Enemies without skill text show the zero on damageLabel. Skill enemies show it on
        // skillLabel, because their damageLabel is hidden.
        if (needSetBackToDamage)
            if (skill == string.Empty)
                damageLabel.text = "Damage: 0";
            else
                skillLabel.text = "Damage: 0";
        else if (buff > 0)
            damageLabel.text += "[fffc00](+" + buff + ")[-]";

        // Every skill enemy hides damageLabel and moves skillLabel up to its height.
        if (skillType != -1)
        {
            damageLabel.gameObject.SetActive(false);
            float y = damageLabel.gameObject.transform.localPosition.y;
            Vector3 pos = skillLabel.gameObject.transform.localPosition;
            pos.y = y;
            skillLabel.gameObject.transform.localPosition = pos;
        }
    }

    public virtual void Disable()
    {
        // Turning off the button's collider stops the enemy from being clicked.
        button.collider.enabled = false;
    }

    public virtual void Enable()
    {
        button.collider.enabled = true;
    }

    public virtual IEnumerator PlayAnimPoint(int point)
    {
        animPoint.gameObject.SetActive(true);
        // The number shows as a negative for one second.
        animPoint.text = "-" + point;
        yield return new WaitForSeconds(1.0f);
        animPoint.gameObject.SetActive(false);
    }

    public virtual void SetTargetEffect(bool enable)
    {
        isShowTargetEffect = enable;
        // The effect is shown or hidden by moving it to y = 0 or y = -10000, not by deactivating
        // it.
        if (enable)
        {
            Vector3 pos = targetEffect.transform.localPosition;
            pos.y = 0;
            targetEffect.transform.localPosition = pos;
        }
        else
        {
            Vector3 pos = targetEffect.transform.localPosition;
            pos.y = -10000;
            targetEffect.transform.localPosition = pos;
        }
    }

    public virtual void StopRestoreEffect()
    {
        restoreEffect.SetActive(false);
    }
}
