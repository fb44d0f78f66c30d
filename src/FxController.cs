/*
 * Spawns skill visual effects and switches target markers on enemies during a battle. Start caches
 * the ActionController on the same object and the player avatar, and turns on fog or fire scenery
 * by the current stage part. SkillEffect picks an anchor from the skill id, which is the enemy
 * last recorded in action.enemySender, the player avatar, or each enemy flagged
 * isShowTargetEffect. It then instantiates skillEffectArr[id] there and parents the effect so it
 * follows the anchor. ShowEffectAllEnemy decides for each enemy whether the chosen skill marks it,
 * while ShowEffect sends the same toggle to a single object.
 */
using UnityEngine;

[System.Serializable]
public class FxController : MonoBehaviour
{
    public GameObject healPlayer;
    public GameObject magicRedC;
    public GameObject magicRedD;
    public GameObject magicPurple;
    public GameObject blessed;
    public GameObject confusion;
    public GameObject manaRegen;
    public GameObject staminaRegen;
    public GameObject resurrection;
    public GameObject tornado;
    /// <summary>
    /// Indexed directly by skill id in SkillEffect, so it needs an entry at every id that method is
    /// called with.
    /// </summary>
    public GameObject[] skillEffectArr;
    public GameObject fog;
    public GameObject fire;
    
    /// <summary>
    /// Assigned in Start; SkillEffect and ShowEffectAllEnemy read it, so they depend on Start
    /// having run first.
    /// </summary>
    private ActionController action;
    private GameObject avatarEnemy;
    private GameObject avatarPlayer;
    private GameObject gameObjectFx;
    
    
    
    // Method Unity3D
    // Method Public

    public virtual void Start()
    {
        action = (ActionController)GetComponent(typeof(ActionController));
        avatarPlayer = GameObject.Find("AvatarPlayer");
        // Part 1 shows fog and part 2 shows fire; any other part leaves both objects as they are
        // in the scene.
        if (CurrentStageInfo.currentStageInfo.Part == 1)
        {
            fog.SetActive(true);
        }
        if (CurrentStageInfo.currentStageInfo.Part == 2)
        {
            fire.SetActive(true);
        }
    }

    public virtual  void SkillEffect(int id)
    {
        GameObject effectGameObject = null;
        GameObject effect = null;
        // Read again on every call, so the effect lands on whichever enemy the ActionController
        // recorded last.
        avatarEnemy = action.enemySender;
        
        switch (id)
        {
            case 0:
            case 1:
            case 3:
            case 4:
            case 5:
            case 6:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 20:
                // The effect is attached to the enemy's parent object, not the enemy itself, so
                // the sender must have a parent transform.
                effectGameObject = avatarEnemy.transform.parent.gameObject;
                break;
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
                effectGameObject = avatarPlayer;
                break;
            case 19:
            // Ids 2 and 19 spawn one copy per enemy whose isShowTargetEffect is set and then
            // return, skipping the single-anchor code below; with no enemy flagged, nothing is
            // spawned.
            case 2:
                effect = skillEffectArr[id];
                for (int i=0;i<action.GameControl().enemies.Length;i++){
                    if (action.GameControl().enemies[i].isShowTargetEffect){
                        gameObjectFx = (GameObject)(Instantiate(effect, action.GameControl().enemies[i].transform.position,action.GameControl().enemies[i]. transform.rotation));
                        gameObjectFx.transform.parent = action.GameControl().enemies[i].transform;
                        gameObjectFx.transform.localScale = action.GameControl().enemies[i].transform.localScale;
                        gameObjectFx.transform.localRotation = action.GameControl().enemies[i].transform.localRotation;
                    }
                }
                return;
        }
        
        effect = skillEffectArr[id];
        gameObjectFx = (GameObject)(Instantiate(effect, effectGameObject.transform.position, effectGameObject.transform.rotation));
        // Parenting happens after spawning at the anchor's world pose; the anchor's own local
        // scale and rotation are then copied into the effect's local values, so an anchor with
        // localScale (2,2,2) gives the effect a local scale of (2,2,2) under it.
        gameObjectFx.transform.parent = effectGameObject.transform;
        gameObjectFx.transform.localScale = effectGameObject.transform.localScale;
        gameObjectFx.transform.localRotation = effectGameObject.transform.localRotation;
    }

    /// <summary>
    /// With enable false every enemy is unmarked regardless of skill; with enable true and type
    /// "target" (any case), an "Attack" skill marks every enemy and other skills filter enemies
    /// below.
    /// </summary>
    public virtual  void ShowEffectAllEnemy(string type, bool enable, Enemy[] enemies, int skillID)
    {	
        string skillType = DataManager.playerSkill.GetSkillType(skillID);
        
        foreach (var enemy in enemies)
        {
            if(enable){
                if (skillType == "Attack"){
                    if (type.ToLower()=="target"){
                        enemy.SetTargetEffect(enable);
                    }
                }else{
                    if (type.ToLower()=="target"){
                        // Skills 14, 15, 17 and 19 skip an enemy whose own skill does not damage
                        // the player, deals zero damage, or has skillType 50, 51 or 53.
                        if (!action.CheckSkillDamagePlayer(enemy.skillType)
                            ||
                            enemy.IsDamageZero()
                            || enemy.skillType == 50 || enemy.skillType == 51 || enemy.skillType == 53){
                            switch (skillID)
                            {
                                case 14:
                                case 15:
                                case 17:
                                case 19:
                                    continue;
                            }
                        }
                        // Skill 18 skips skillType 0 to 59 and above 69, so it marks only enemies
                        // with skillType 60 to 69 or -1 and below; for example 65 is marked and 30
                        // is skipped.
                        if (skillID == 18
                            && ((enemy.skillType > -1 && enemy.skillType < 60) || enemy.skillType > 69))
                            continue;
                        enemy.SetTargetEffect(enable);
                    }
                }
            }else{
                enemy.SetTargetEffect(enable);
            }
           
        }
    }

    /// <summary>
    /// Sends SetTargetEffect by message to the target; any type other than "target" (compared
    /// case-insensitively) does nothing.
    /// </summary>
    public virtual  void ShowEffect(string type, bool enable, GameObject target)
    {
        if (type.ToLower()=="target"){
            target.SendMessage("SetTargetEffect", enable);
        }
    }
    
    
    
}
