/*
 * Drives one player unit. SetInit loads the unit's template and derives its movement, attack and
 * crit stats from tribe upgrades, treasure levels and buildings. It also arms up to two skills,
 * whose values later feed the attack paths. Each frame, Update runs the selection timer, the
 * berserk countdown, ordered movement, the attack loop and, in the lobby scene, random wandering.
 * Monsters enter and leave MonsterList through InOutMonster, and index 0 is the target every
 * attack path uses. Melee, ranged and magic units only fire an animation trigger on a timer, and
 * damage lands later when Hit is called by message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DigitalRuby.LightningBolt;

public class Character : MonoBehaviour {
    public GameObject tempSkill;

    [SerializeField]
    public List<GameObject> MonsterList = new List<GameObject>();
    private RangePool rangePool;
    private Animator animator;
    private Animator legAnimator;
    private Vector3 normal;

    public Transform ShotPos;
    public LightningBoltScript laser;
    
    /// <summary>
    /// Loaded in SetInit. Berserk reads it again to restore attackSpeed, so SetInit must have run
    /// before any berserk ends.
    /// </summary>
    private UnitTemplate UnitData;
    private SkillTemplate SkillData;

    private int Grade;
    public int level;
    public int unitNumber;

    public float moveSpeed;        // 이동속도
    /// <summary>
    /// Despite the name, this is the delay in seconds that attackDelay must exceed before the next
    /// attack starts, so a smaller value means faster attacks.
    /// </summary>
    public float attackSpeed;      // 공격속도
    public float attackPower;       // 공격력
    public float criChance;         // 치명타 확률
    public float criPower;         // 치명타 배율
    public float attackRange;       // 공격범위
    public bool isSkill;
    public string skillName;        // 스킬 이름
    /// <summary>
    /// Count of attack-speed level thresholds the unit has reached; each one adds 0.2 to the body
    /// animator's speed.
    /// </summary>
    public float attackMotion;

    public bool isLaser;

    public SlowIndex SlowType;
    public DecreaseArmorIndex DecreaseArmorType;
    /// <summary>
    /// Static, so one subscriber list serves every Character. PlaySkill raises it for the
    /// all-attack skill with the target, effect name and scaled damage.
    /// </summary>
    public static event SkillHandler OnSkill;
    
    public delegate void SkillHandler(GameObject _target, string _skillName, float _damage, bool _pos, string _sort, bool _rotate, bool _flip, int _skillType);

    /// <summary>
    /// Each chance field is a whole percentage compared against Random.Range(0, 100), so 0 disables
    /// the proc and 100 makes it certain. The matching value fields are filled by SetSkill.
    /// </summary>
    public int splashChance;     // 스킬1, 범위 데미지(#, %, 레벨당%)
    public float splashValue;
    public int weakChance;       // 스킬2, 추가 데미지(#, %, 레벨당%)
    public float weakValue;
    public int singleStunChance; // 스킬3, 스테미너(#, 초, 레벨당초)
    public float singleStunValue;
    public int splashStunChance; // 스킬4, 스테미너 (#, 초, 레벨당초)
    public float splashStunValue;
    public int multiShotChance;  // 스킬5, 공격개수 (%)
    /// <summary>
    /// Largest number of projectiles one multi-shot volley can fire.
    /// </summary>
    public int ShotNum;
    public int allAttackChance;  // 스킬6 
    public float allAttackValue;
    public int berserkChance;    // 스킬7 
    public float berserkValue;
    public float pierceChance;
    public float pierceValue;

    public float slowValue;
    public float defValue;
    public float IncreaseValue;

    public int soundNum;

    /// <summary>
    /// Copied from the template and passed unchanged to OnSkill subscribers.
    /// </summary>
    private int skillType;

    public SpriteRenderer RangeCircle;
    private bool isSelect;
    private bool isMove;
    private float selectTime;

    /// <summary>
    /// Seconds since the last move order. Update deselects the unit once this passes 1 s, or 1.7 s
    /// when x2 is set.
    /// </summary>
    private float passTime;
    private float distance;
    /// <summary>
    /// Accumulates frame time and is reset to 0 whenever an attack fires.
    /// </summary>
    private float attackDelay;

    /// <summary>
    /// Mirrors the sign of the x scale; Flip changes both together.
    /// </summary>
    private bool facingRight;
    private Vector3 des;

    public bool isBerserk;
    public float berserkTime;

    public CharacterIndex CharacterType;
    public TribeIndex TribeType;

    public SkillIndex[] SkillType;

    public GameObject WeaponPrefab;
    private GameObject tempWeapon;
    
    // 로비용 넘버

    private float tempMoveSpeed;
    /// <summary>
    /// lobbyTime counts up toward lobbyMoveTime, which starts at 2 s and is re-rolled after each
    /// wander decision.
    /// </summary>
    private float lobbyTime = 0;
    private float lobbyMoveTime = 2;
    private Vector3 DesPos;
    private bool lobbyMove;
    /// <summary>
    /// Finds parts by fixed hierarchy position: the child named "range", the body animator on child
    /// 0, and the leg animator on child 1 of child 0. It also allocates the two skill slots before
    /// SetInit writes them.
    /// </summary>
    private void Awake() {
        RangeCircle = transform.Find("range").gameObject.GetComponent<SpriteRenderer>();
        animator = transform.GetChild(0).GetComponent<Animator>();
        legAnimator = transform.GetChild(0).GetChild(1).GetComponent<Animator>();
        SkillType = new SkillIndex[2];
        RangeCircle.enabled = false;
    }

	/// <summary>
	/// Only in the "Game" scene does the unit listen to the shared move order. OnDestroy removes
	/// the handler so the static event stops calling a destroyed unit.
	/// </summary>
	private void Start() {
        
        if(MyObject.myChar.NowScene == "Game")
        {
            GameManager.OnMove += Move;
        }
        isSelect = false;
        facingRight = true;

    }
    /// <summary>
    /// Movement runs before Attack, so a unit can attack on the frame it arrives, while a
    /// still-moving unit skips attacking.
    /// </summary>
    private void Update() {
        if (isSelect) {
            passTime += Time.deltaTime;
            if(MyObject.myChar.x2 == true)
            {
                if (passTime > 1.7f) {
                    Select(false);
                }
            }
            else
            {
                if (passTime > 1f)
                {
                    Select(false);
                }
            }
           
        }
        
        // When the berserk timer runs out, Berserk(false) restores the normal attack delay and
        // animator speed.
        if (isBerserk) {
            berserkTime -= Time.deltaTime;
            if(berserkTime <= 0)
            {
                berserkTime = 0;
                Berserk(false);
            }
        } 

        // Walks toward des at moveSpeed units per second. Within 0.05 units the unit counts as
        // arrived and the leg animation stops.
        if (isMove) {

            transform.position = Vector3.MoveTowards(transform.position, des, Time.deltaTime * moveSpeed);
            distance = Vector3.Distance(transform.position, des);
            
            if(distance < 0.05f)
            {
                isMove = false;
                legAnimator.SetBool("move", false);
            }
        }
        Attack();
        LobbyMove();
    }
    
    // 캐릭터 초기화
    public void SetInit(int _num) {
        // The order of steps matters. SetCharacter sets TribeType before the tribe switch reads
        // it. level is set before SetSkill compares against it. SetSkill fills the armor type and
        // defValue before SetDescraseArmor reads them.
        unitNumber = _num;
        UnitData = GameManager.Instance.UnitDataMgr.GetTemplate((ushort)_num);
        
        SetCharacter(UnitData.Type, UnitData.Species);
        level = MyObject.myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum);
        Grade = UnitData.Grade;
        soundNum = UnitData.EffectSound;

        // Each level-up threshold the unit's level meets adds 1 to the template move speed before
        // scaling by 0.1. For example, MoveSpeed 20 with 2 thresholds met gives 2.2 units per
        // second.
        for(int i = 0; i < MyObject.myChar.lvUpMoveSpeed.Count; i++)
        {
            if (MyObject.myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum)>= MyObject.myChar.lvUpMoveSpeed[i])
            {
                tempMoveSpeed++;
            }
        }
        moveSpeed = (UnitData.MoveSpeed + tempMoveSpeed) * 0.1f;
        
        for (int i = 0; i < MyObject.myChar.lvUpAttackSpeed.Count; i++)
        {
            if(MyObject.myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum)>= MyObject.myChar.lvUpAttackSpeed[i])
            {
                attackMotion++;
            }
        }
        // Each attack-speed threshold met adds 0.2, so 3 thresholds play the attack animations at
        // 1.6 times normal speed.
        animator.speed = 1 + (attackMotion * 0.2f);
        switch (TribeType)
        {
            case TribeIndex.Human:
                // Base damage plus UpDamage for each level above 1 and each tribe damage upgrade,
                // times a percentage bonus from treasures and a building. For example, Damage 10,
                // UpDamage 2, level 3 and upgrade 1 give 10 + 2 × 3 = 16. treasureLv[2] = 2 alone
                // then makes it 16 × 1.06 = 16.96.
                attackPower = (UnitData.Damage + UnitData.UpDamage * (MyObject.myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum) - 1 + MyObject.myChar.HumanUpgrade[0]))
                    * (1 + MyObject.myChar.treasureLv[2] * 0.03f + MyObject.myChar.treasureLv[10] * 0.05f + MyObject.myChar.GetBuildValue(2) * 0.01f);
                // Template Delay × 0.1, minus 0.04 s per speed upgrade and treasure level. For
                // example, Delay 15 with 5 combined levels gives 1.5 − 0.2 = 1.3 s.
                attackSpeed = (UnitData.Delay * 0.1f) - (MyObject.myChar.HumanUpgrade[2] + MyObject.myChar.treasureLv[3]) * 0.04f;

                // criChance is a percentage worth 0.4 per level, so 5 levels give 2. criPower is a
                // multiplier of 150% plus 2% per level, so 10 combined levels give 1.7.
                criChance = (MyObject.myChar.treasureLv[8] + MyObject.myChar.HumanUpgrade[1]) * 0.4f;
                criPower = (150 + (MyObject.myChar.treasureLv[9] +  MyObject.myChar.GetBuildValue(3)) * 2) * 0.01f;
                break;
            // The Orc and Elf branches use the same formulas with their own upgrade array,
            // treasure slot and building indices.
            case TribeIndex.Orc:
                attackPower = (UnitData.Damage + UnitData.UpDamage * (MyObject.myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum) - 1 + MyObject.myChar.OrcUpgrade[0]))
                    * (1 + MyObject.myChar.treasureLv[2] * 0.03f + MyObject.myChar.treasureLv[7] * 0.05f + MyObject.myChar.GetBuildValue(6) * 0.01f);
                attackSpeed = (UnitData.Delay * 0.1f) - (MyObject.myChar.OrcUpgrade[2]+ MyObject.myChar.treasureLv[3]) * 0.04f;

                criChance = (MyObject.myChar.treasureLv[8] + MyObject.myChar.OrcUpgrade[1]) * 0.4f;
                criPower = (150 + (MyObject.myChar.treasureLv[9] + MyObject.myChar.GetBuildValue(7))* 2) * 0.01f;
                break;
            case TribeIndex.Elf:
                attackPower = (UnitData.Damage + UnitData.UpDamage * (MyObject.myChar.GetUnitInfo(true, UnitData.Grade, UnitData.GradeNum) - 1 + MyObject.myChar.ElfUpgrade[0]))
                    * (1 + MyObject.myChar.treasureLv[2] * 0.03f + MyObject.myChar.treasureLv[1] * 0.05f + MyObject.myChar.GetBuildValue(4) * 0.01f);
                attackSpeed = (UnitData.Delay * 0.1f) - (MyObject.myChar.ElfUpgrade[2] + MyObject.myChar.treasureLv[3]) * 0.04f;

                criChance = (MyObject.myChar.treasureLv[8] + MyObject.myChar.ElfUpgrade[1]) * 0.4f;
                criPower = (150 + (MyObject.myChar.treasureLv[9] +  MyObject.myChar.GetBuildValue(5))* 2) * 0.01f;
                break;
        }
        // Template Range × 0.1 becomes the attack radius, and the range circle is scaled to match
        // it.
        attackRange = UnitData.Range * 0.1f;
        RangeCircle.transform.localScale = new Vector2(attackRange, attackRange);
        // Both slots write the same shared skill fields. If both set the same kind of field, the
        // slot 1 call wins.
        SetSkill(UnitData.Skill[0],0);
        SetSkill(UnitData.Skill[1],1);
        skillName = UnitData.SkillName;
        skillType = UnitData.SkillType;
        SetDescraseArmor();
        
    }

    /// <summary>
    /// Registers this unit's armor reduction with GameManager under index 0, 1 or 2 by type, with
    /// defValue scaled by 0.1. A unit without an armor-reduction skill registers nothing.
    /// </summary>
    private void SetDescraseArmor()
    {
        switch(DecreaseArmorType)
        {
            case DecreaseArmorIndex.DecreaseArmor1:
                GameManager.Instance.SetDecreaseArmor(0, defValue * 0.1f);
                break;
            case DecreaseArmorIndex.DecreaseArmor2:
                GameManager.Instance.SetDecreaseArmor(1, defValue * 0.1f);
                break;
            case DecreaseArmorIndex.DecreaseArmor3:
                GameManager.Instance.SetDecreaseArmor(2, defValue * 0.1f);
                break;
        }
    }
    /// <summary>
    /// Maps template codes to enums: type 1–4 to Melee, Range, Magic and channeling, and tribe 1–3
    /// to Human, Orc and Elf. Other codes leave the fields unchanged. Only ranged units get a
    /// RangePool, which RangeWeaponSpawner depends on.
    /// </summary>
    private void SetCharacter(int _type, int _tribe)
    {
        switch(_type)
        {
            case 1:
                CharacterType = CharacterIndex.Melee;
                break;
            case 2:
                CharacterType = CharacterIndex.Range;
                // pool에서 데이터 가져오기
                rangePool = GetComponent<RangePool>();
                rangePool.Init();

                break;
            case 3:
                CharacterType = CharacterIndex.Magic;
                break;
            case 4:
                CharacterType = CharacterIndex.channeling;
                break;
        }

        switch (_tribe)
        {
            case 1:
                TribeType = TribeIndex.Human;
                break;
            case 2:
                TribeType = TribeIndex.Orc;
                break;
            case 3:
                TribeType = TribeIndex.Elf;
                break;
        }
    }

    /// <summary>
    /// A slot whose unlock level in SkillLv is above the unit's level becomes None. Otherwise the
    /// skill id picks the SkillIndex and fills its fields from the template value plus per-level
    /// increases.
    /// </summary>
    private void SetSkill(int _num, int _skillValue)
    {
        if (level < UnitData.SkillLv[_skillValue])
        {
            SkillType[_skillValue] = SkillIndex.None;
        }
        else
        {
            SkillData = GameManager.Instance.SkillDataMgr.GetTemplate((ushort)_num);
            // Levels past the first count as increases, capped at 5: level 1 gives 0, level 4
            // gives 3, and level 6 or higher gives 5. For example, SkillValue 10 with increase 2
            // at level 4 gives 10 + 2 × 3 = 16.
            int temp = level > 6 ? 5 : level-1;
            IncreaseValue = UnitData.SkillIncreaseValue[_skillValue];
            switch (_num)
            {
                // Ids 1001–1003 set the slow kind and value that SetDebuff applies when monsters
                // enter range.
                case 1001:
                    SkillType[_skillValue] = SkillIndex.IceSlow;
                    SlowType = SlowIndex.IceSlow;
                    slowValue = UnitData.SkillValue[_skillValue] + UnitData.SkillIncreaseValue[_skillValue] * temp;
                    break;
                case 1002:
                    SkillType[_skillValue] = SkillIndex.PoisionSlow;
                    SlowType = SlowIndex.PoisionSlow;
                    slowValue = UnitData.SkillValue[_skillValue] + UnitData.SkillIncreaseValue[_skillValue] *temp;
                    break;
                case 1003:
                    SkillType[_skillValue] = SkillIndex.AuraSlow;
                    SlowType = SlowIndex.AuraSlow;
                    slowValue = UnitData.SkillValue[_skillValue] + UnitData.SkillIncreaseValue[_skillValue]* temp;
                    break;
                // Ids 1004–1006 choose which armor-reduction index SetDescraseArmor registers.
                case 1004:
                    SkillType[_skillValue] = SkillIndex.DecreaseArmor1;
                    DecreaseArmorType = DecreaseArmorIndex.DecreaseArmor1;
                    defValue = UnitData.SkillValue[_skillValue] + UnitData.SkillIncreaseValue[_skillValue] * temp;
                    break;
                case 1005:
                    SkillType[_skillValue] = SkillIndex.DecreaseArmor2;
                    DecreaseArmorType = DecreaseArmorIndex.DecreaseArmor2;
                    defValue = UnitData.SkillValue[_skillValue] + UnitData.SkillIncreaseValue[_skillValue] * temp;
                    break;
                case 1006:
                    SkillType[_skillValue] = SkillIndex.DecreaseArmor3;
                    DecreaseArmorType = DecreaseArmorIndex.DecreaseArmor3;
                    defValue = UnitData.SkillValue[_skillValue] + UnitData.SkillIncreaseValue[_skillValue] * temp;
                    break;
                case 1007:
                    SkillType[_skillValue] = SkillIndex.MultiShot;
                    // The proc chance grows per level from the skill table, while ShotNum comes
                    // straight from the unit template.
                    multiShotChance = SkillData.Chance + SkillData.IncreaseChance * temp;
                    ShotNum = UnitData.SkillValue[_skillValue];
                    break;
                case 1008:
                    SkillType[_skillValue] = SkillIndex.Berserk;
                    // berserkValue is later multiplied by 0.1 to give the berserk duration in
                    // seconds.
                    berserkChance = SkillData.Chance;
                    berserkValue = UnitData.SkillValue[_skillValue] + UnitData.SkillIncreaseValue[_skillValue]* temp;
                    break;
                case 1009:
                    SkillType[_skillValue] = SkillIndex.SingleStun;
                    singleStunChance = SkillData.Chance;
                    // Stun values are scaled by 0.1. For example, value 10 with increase 2 at
                    // level 4 gives 1.0 + 0.6 = 1.6.
                    singleStunValue = UnitData.SkillValue[_skillValue] * 0.1f + UnitData.SkillIncreaseValue[_skillValue] * 0.1f * temp;
                    break;
                case 1010:
                    SkillType[_skillValue] = SkillIndex.SplashStun;
                    splashStunChance = SkillData.Chance;
                    splashStunValue = UnitData.SkillValue[_skillValue] * 0.1f + UnitData.SkillIncreaseValue[_skillValue] * 0.1f * temp;
                    break;
                case 1013:
                    SkillType[_skillValue] = SkillIndex.Splash;
                    splashChance = SkillData.Chance;
                    // Splash, weak-point and all-attack values are scaled by 0.01 into fractions
                    // of attackPower. For example, 50 with no increase gives 0.5, which is half
                    // damage.
                    splashValue = UnitData.SkillValue[_skillValue] * 0.01f + UnitData.SkillIncreaseValue[_skillValue] * 0.01f* temp;
                    break;
                case 1014:
                    SkillType[_skillValue] = SkillIndex.HitWeakPoint;
                    weakChance = SkillData.Chance;
                    weakValue = UnitData.SkillValue[_skillValue] * 0.01f + UnitData.SkillIncreaseValue[_skillValue] * 0.01f * temp;
                    break;
                case 1017:
                    SkillType[_skillValue] = SkillIndex.AllAttack;
                    allAttackChance = SkillData.Chance;
                    allAttackValue = UnitData.SkillValue[_skillValue] * 0.01f + UnitData.SkillIncreaseValue[_skillValue] * 0.01f* temp;
                    break;
                case 1028:
                    SkillType[_skillValue] = SkillIndex.PierceArmor;
                    pierceChance = SkillData.Chance;
                    // Only the per-level increase is scaled by 0.1; the base pierce value is used
                    // as it is.
                    pierceValue = UnitData.SkillValue[_skillValue] + UnitData.SkillIncreaseValue[_skillValue] * 0.1f * temp;
                    break;
            }
        }
    }

    // 유닛 이동
    public void Move(Vector3 _pos) {
        // Also restarts the selection timer so Update deselects the unit later. The unit then
        // turns to face the destination, with no flip when the x positions are equal.
        isMove = true;
        isSelect = true;
        passTime = 0;
        des = _pos;
        legAnimator.SetBool("move", true);
        if (des.x < transform.position.x && facingRight) {
            Flip();
        } else if (des.x > transform.position.x && !facingRight) {
            Flip();
        }
    }

    private void OnDestroy() {
        GameManager.OnMove -= Move;
    }
    // 캐릭터 활성화 여부
    private void Select(bool _on) {
        // Selecting shows the range circle. Deselecting clears the circle, flag and timer only
        // while gameTutorial is true; otherwise the call changes nothing.
        if (_on) {

            RangeCircle.enabled = true;
            isSelect = true;
        } else if(MyObject.myChar.gameTutorial == true) {
            RangeCircle.enabled = false;
            isSelect = false;
            passTime = 0;
        }
    }

    /// <summary>
    /// Negating the x scale mirrors the unit together with all of its children.
    /// </summary>
    protected void Flip() {
        facingRight = !facingRight;
        Vector3 scale = transform.localScale;
        scale.x *= -1;
        transform.localScale = scale;
    }
    /// <summary>
    /// Runs every frame from Update. Facing, cleanup and the attack timer all work on
    /// MonsterList[0].
    /// </summary>
    private void Attack()
    {
        // A moving unit does not attack. A channeling unit also drops its channel animation, and
        // for unit 1012 the laser ends are cleared.
        if (isMove) {
            if(CharacterType == CharacterIndex.channeling)
            {
                animator.SetBool("channeling", false);
                if (unitNumber == 1012) {
                    laser.StartObject = null;
                    laser.EndObject = null;
                }
            }
            return;
        }
        else
        {
            if(MonsterList.Count > 0)
            {
                // Accessing a destroyed target throws MissingReferenceException. It is caught
                // here, so this frame's attack is skipped and the loop tries again next frame.
                try
                {
                    if (MonsterList[0].transform.position.x < transform.position.x && facingRight)
                    {
                        Flip();
                    }
                    else if (MonsterList[0].transform.position.x > transform.position.x && !facingRight)
                    {
                        Flip();
                    }
                    // An inactive front target is removed here, and the rest of this frame uses
                    // whatever is now at index 0.
                    if (MonsterList[0].activeSelf == false)
                    {
                        MonsterList.Remove(MonsterList[0]);
                    }
                    switch(CharacterType)
                    {
                        // Melee, ranged and magic only start the "hit" animation once the delay
                        // passes; damage comes when Hit is called by message, for example from
                        // CharacterAnimation. Berserk can proc only from slot 0 and never restarts
                        // while already active.
                        case CharacterIndex.Melee:
                            attackDelay += Time.deltaTime;
                            if (attackDelay > attackSpeed) {
                                if (SkillType[0] == SkillIndex.Berserk && UnityEngine.Random.Range(0,100) < berserkChance && isBerserk == false) {
                                    Berserk(true);
                                }
                                animator.SetTrigger("hit");
                                attackDelay = 0;
                            }
                            break;
                        case CharacterIndex.Range:
                        case CharacterIndex.Magic:
                            attackDelay += Time.deltaTime;
                            if (attackDelay > attackSpeed) {
                                if (SkillType[0] == SkillIndex.Berserk && UnityEngine.Random.Range(0,100) < berserkChance && isBerserk == false) {
                                    Berserk(true);
                                }
                                animator.SetTrigger("hit");
                                attackDelay = 0;
                            }
                            break;
                        // The laser runs from ShotPos to the target's first child. Hit is called
                        // directly here, and for channeling units Hit resets attackDelay itself.
                        case CharacterIndex.channeling:
                            if (MonsterList.Count > 0) {
                                animator.SetBool("channeling", true);
                                if (isLaser) {
                                    laser.StartObject = ShotPos.gameObject;
                                    laser.EndObject = MonsterList[0].transform.GetChild(0).gameObject;
                                }
                            }
                            attackDelay += Time.deltaTime;
                            if(attackDelay > attackSpeed && MonsterList.Count > 0)
                            {
                                Hit();
                            }
                            break;
                    }
                }
                catch (MissingReferenceException)
                {
                }
            }
            else
            {
                // With no monsters in range, the channel animation and laser are turned off the
                // same way as while moving.
                if (CharacterType == CharacterIndex.channeling) {
                    animator.SetBool("channeling", false);
                    if (unitNumber == 1012) {
                        laser.StartObject = null;
                        laser.EndObject = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the attack that matches the unit type. Ranged units fire projectiles, melee units
    /// strike the front target, magic units spawn their skill effect, and channeling units deal
    /// plain or critical damage.
    /// </summary>
    private void Hit() {
        switch(CharacterType)
        {
            case CharacterIndex.Range:
                RangeHit();
                break;
            case CharacterIndex.Melee:
                if (MonsterList.Count > 0) {
                    PlayHit();

                    // While berserk, melee hits also spawn the unit's skill effect, unless
                    // skillName is "none".
                    if (isBerserk && skillName != "none" && MonsterList.Count > 0) {
                        GameManager.Instance.SkillSpawner(MonsterList[0], MonsterList[0].transform, skillName, "effect", false, false, 0);
                    }
                }
                break;
            case CharacterIndex.Magic:
                PlaySkill();
                break;
            case CharacterIndex.channeling:
                // Random.Range(0, 100) returns an int from 0 to 99, so criChance 2 means a 2%
                // chance. Critical damage is attackPower × criPower.
                if (UnityEngine.Random.Range(0, 100) < criChance)
                {
                    MonsterList[0].GetComponent<Monster>().BeHit(attackPower * criPower, true, false, false, 0);
                }
                else
                {
                    MonsterList[0].GetComponent<Monster>().BeHit(attackPower, false, false, false, 0);
                }
                attackDelay = 0;
                break;
        }
    }
    /// <summary>
    /// The slow is applied after a monster is added and lifted before it is removed. List.Add
    /// accepts duplicates and Remove takes out only the first match, so the list stays correct only
    /// if enter and leave calls pair up.
    /// </summary>
    public void InOutMonster(bool _in, GameObject _enemy)
    {      
        if(_in)
        {
            MonsterList.Add(_enemy);
            SetDebuff(true, _enemy);
        }
        else
        {
            SetDebuff(false, _enemy);
            MonsterList.Remove(_enemy);
        }
    }

    /// <summary>
    /// SlowType selects the index passed to Monster.Slow: 0 for ice, 1 for poison and 2 for aura.
    /// The same slowValue is passed when applying and lifting, and a unit with no slow skill does
    /// nothing.
    /// </summary>
    private void SetDebuff(bool _on, GameObject _enemy)
    {
        if (_on)
        {
            switch (SlowType)
            {
                case SlowIndex.IceSlow:
                    _enemy.GetComponent<Monster>().Slow(0, slowValue, true);
                    break;
                case SlowIndex.PoisionSlow:
                    _enemy.GetComponent<Monster>().Slow(1, slowValue, true);
                    break;
                case SlowIndex.AuraSlow:
                    _enemy.GetComponent<Monster>().Slow(2, slowValue, true);
                    break;
            }
        }
        else
        {
            switch (SlowType)
            {
                case SlowIndex.IceSlow:
                    _enemy.GetComponent<Monster>().Slow(0, slowValue, false);
                    break;
                case SlowIndex.PoisionSlow:
                    _enemy.GetComponent<Monster>().Slow(1, slowValue, false);
                    break;
                case SlowIndex.AuraSlow:
                    _enemy.GetComponent<Monster>().Slow(2, slowValue, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Turning berserk on lasts berserkValue × 0.1 s, so 30 gives 3 s, and sets double animator
    /// speed and a fixed 0.3 s attack delay. Turning it off recomputes attackSpeed with the same
    /// tribe formulas as SetInit, so the two must change together.
    /// </summary>
    private void Berserk(bool _on)
    {
        if (_on)
        {
            isBerserk = true;
            berserkTime = berserkValue * 0.1f;
            RageEffect();
            animator.speed = 2f;
            attackSpeed = 0.3f;
        }
        else
        {
            isBerserk = false;
            animator.speed = 1 + (attackMotion * 0.2f);
            switch (TribeType)
            {
                case TribeIndex.Human:
                    attackSpeed = (UnitData.Delay * 0.1f) - (MyObject.myChar.HumanUpgrade[2] + MyObject.myChar.treasureLv[3]) * 0.04f;
                    break;
                case TribeIndex.Orc:
                    attackSpeed = (UnitData.Delay * 0.1f) - (MyObject.myChar.OrcUpgrade[2]+ MyObject.myChar.treasureLv[3]) * 0.04f;
                    break;
                case TribeIndex.Elf:
                    attackSpeed = (UnitData.Delay * 0.1f) - (MyObject.myChar.ElfUpgrade[2] + MyObject.myChar.treasureLv[3]) * 0.04f;
                    break;
            }
        }
    }

    /// <summary>
    /// Takes a projectile from the range pool at the given position and aims it at
    /// MonsterList[_monsterNum]. Multi-shot projectiles roll only for a critical. A single shot
    /// rolls each on-hit skill separately, so several effects can stack on one projectile.
    /// </summary>
    private void RangeWeaponSpawner(bool _multi, Vector3 _Object, int _monsterNum = 0)
    {
        if (_multi)
        {
            Transform rangePrefab = rangePool.rangePool.Spawn(rangePool.RangePrefab, _Object, Quaternion.identity);
            RangeWeapon range = rangePrefab.GetComponent<RangeWeapon>();
            if (UnityEngine.Random.Range(0, 100) < criChance)
            {
                range.SetInit(MonsterList[_monsterNum], attackPower*criPower, true);
            }
            else
            {
                range.SetInit(MonsterList[_monsterNum], attackPower, false);
            }
        }
        else
        {
            Transform rangePrefab = rangePool.rangePool.Spawn(rangePool.RangePrefab, _Object, Quaternion.identity);
            RangeWeapon range = rangePrefab.GetComponent<RangeWeapon>();
            if (singleStunChance > 0 && UnityEngine.Random.Range(0, 100) < singleStunChance) {
                range.Set(false, BulletIndex.Stun, singleStunValue);
            }
            if (splashChance > 0 && UnityEngine.Random.Range(0, 100) < splashChance) {
                range.Set(false, BulletIndex.Splash, splashValue);
            }
            if (splashStunChance > 0 && UnityEngine.Random.Range(0, 100) < splashStunChance) {
                range.Set(false, BulletIndex.SplashStun, splashStunValue);
            }
            if (weakChance > 0 && UnityEngine.Random.Range(0, 100) < weakChance) {
                range.Set(false, BulletIndex.Weak, weakValue);
            }
            if (pierceChance > 0 && UnityEngine.Random.Range(0, 100) < pierceChance) {
                range.Set(false, BulletIndex.PierceArmor, pierceValue);
            }
            // PlaySkill rolls allAttackChance itself, so this check only confirms that the skill
            // exists.
            if (allAttackChance > 0)
            {
                PlaySkill(true);
            }

            if (UnityEngine.Random.Range(0, 100) < criChance)
            {
                range.SetInit(MonsterList[_monsterNum], attackPower *criPower, true);
            }
            else
            {
                range.SetInit(MonsterList[_monsterNum], attackPower, false);
            }
        }
    }
    /// <summary>
    /// On a multi-shot proc, one projectile goes to each of the first ShotNum monsters, or to every
    /// monster if fewer are in range; ShotNum 3 with 2 monsters fires 2. Otherwise a single fully
    /// rolled shot goes to the front target.
    /// </summary>
    public void RangeHit() {
        if (MonsterList.Count > 0)
        {
            if (multiShotChance > 0 && UnityEngine.Random.Range(0, 100) < multiShotChance)
            {
                if (MonsterList.Count >= ShotNum)
                {
                    for (int i = 0; i < ShotNum; i++)
                    {
                        RangeWeaponSpawner(true, ShotPos.position, i);
                    }
                }
                else
                {
                    for (int i = 0; i < MonsterList.Count; i++)
                    {
                        RangeWeaponSpawner(true, ShotPos.position, i);
                    }
                }
            }
            else
            {
                RangeWeaponSpawner(false, ShotPos.position, 0);
            }
            GameManager.Instance.PlayEffectSound(1, 0.35f, false);
        }
    }

    /// <summary>
    /// Stun, splash and splash-stun each roll independently and send a message to the front target.
    /// Then exactly one damage hit lands: weak-point if it procs, else armor pierce, else a normal
    /// hit, each with its own crit roll.
    /// </summary>
    public void PlayHit()
    {
        if (MonsterList.Count > 0)
        {
            if (singleStunChance > 0 && UnityEngine.Random.Range(0, 100) < singleStunChance) {

                MonsterList[0].SendMessage("BeStun", singleStunValue);
                SingleStunEffect();
            }
            if (splashChance > 0 && UnityEngine.Random.Range(0, 100) < splashChance) {
                MonsterList[0].SendMessage("BeSplash", attackPower*splashValue);
                SplashHitEffect();
            }
            if (splashStunChance > 0 && UnityEngine.Random.Range(0, 100) < splashStunChance) {
                MonsterList[0].SendMessage("BeSplashStun", splashStunValue);
                SplashStunEffect();
            }
            if (allAttackChance > 0)
            {
                PlaySkill(true);
            }
            // Weak-point damage is attackPower × weakValue, for example 20 × 0.5 = 10, and is
            // multiplied by criPower on a crit.
            if (weakChance > 0 && UnityEngine.Random.Range(0, 100) < weakChance) {
                if (UnityEngine.Random.Range(0, 100) < criChance)
                {
                    MonsterList[0].GetComponent<Monster>().BeWeakHit(attackPower * weakValue * criPower, true);
                }
                else
                {
                    MonsterList[0].GetComponent<Monster>().BeWeakHit(attackPower * weakValue, false);
                }
            }
            else if (pierceChance > 0 && UnityEngine.Random.Range(0, 100) < pierceChance)
            {
                if (UnityEngine.Random.Range(0, 100) < criChance)
                {
                    MonsterList[0].GetComponent<Monster>().BeHit(attackPower * criPower, true, false, true, pierceValue);
                }
                else
                {
                    MonsterList[0].GetComponent<Monster>().BeHit(attackPower, false, false, true, pierceValue);
                }
                PierceArmorEffect();
            }
            else
            {
                if (UnityEngine.Random.Range(0, 100) < criChance)
                {
                    MonsterList[0].GetComponent<Monster>().BeHit(attackPower * criPower, true, false, false, 0);
                }
                else
                {
                    MonsterList[0].GetComponent<Monster>().BeHit(attackPower, false, false, false, 0);
                }
            }
            GameManager.Instance.PlayEffectSound(5, 0.3f, false);
        }
    }
    /// <summary>
    /// soundNum 0 means no sound. Other values are shifted down by one, so 3 plays sound index 2.
    /// </summary>
    private void PlayEffectSound(int _num)
    {
        if (_num != 0) {
            GameManager.Instance.PlayEffectSound(_num - 1, 0.3f, true);
        }
    }
    /// <summary>
    /// These helpers spawn named effects through GameManager.SkillSpawner, either on the front
    /// target or, for rage and armor pierce, on the unit itself. The target-based ones need
    /// MonsterList to be non-empty.
    /// </summary>
    public void SingleStunEffect()
    {
        GameManager.Instance.SkillSpawner(MonsterList[0], MonsterList[0].transform,"green", "effect",false, true, attackPower);
    }

    public void SplashHitEffect()
    {
        GameManager.Instance.SkillSpawner(MonsterList[0], MonsterList[0].transform, "spark", "effect",false, true, attackPower);
    }

    public void SplashStunEffect()
    {
        // This effect is anchored to the target's second child instead of its root.
        GameManager.Instance.SkillSpawner(MonsterList[0], MonsterList[0].transform.GetChild(1), "fireboom", "effect", false, true, attackPower);
    }

    public void RageEffect()
    {
        GameManager.Instance.SkillSpawner(gameObject, gameObject.transform, "attackup", "effect", false, true, attackPower);
    }

    public void PierceArmorEffect()
    {
        GameManager.Instance.SkillSpawner(gameObject, gameObject.transform, "bleeding", "effect", false, true, attackPower);
    }

    /// <summary>
    /// Without _all, spawns skillName on the front target, at its second child when SkillPos is 1.
    /// With _all, rolls allAttackChance and raises OnSkill with attackPower × allAttackValue,
    /// passing false for the position flag when SkillPos is 1 and true otherwise. Nothing happens
    /// when there is no target or skillName is "none".
    /// </summary>
    public void PlaySkill(bool _all = false, bool _stun = false)
    {
        if (MonsterList.Count > 0 && skillName != "none")
        {
            if (!_all)
            {
                if (UnitData.SkillPos == 1)
                {
                    GameManager.Instance.SkillSpawner(MonsterList[0], MonsterList[0].transform.GetChild(1), skillName, "effect", false, true, attackPower);
                }
                else
                {
                    GameManager.Instance.SkillSpawner(MonsterList[0], MonsterList[0].transform, skillName, "effect", false, true, attackPower);
                }
                PlayEffectSound(soundNum);
            }
            else
            {
                if (UnityEngine.Random.Range(0, 100) < allAttackChance)
                {
                    if (UnitData.SkillPos == 1)
                    {
                        OnSkill(MonsterList[0], skillName, attackPower * allAttackValue, false, "effect", false, true, skillType);
                    }
                    else
                    {
                        OnSkill(MonsterList[0], skillName, attackPower * allAttackValue, true, "effect", false, true, skillType);
                    }
                    PlayEffectSound(soundNum);
                }
            }
        }
    }

    /// <summary>
    /// Runs only in the "Lobby" scene. Each time lobbyTime passes lobbyMoveTime, a coin flip either
    /// starts a walk or stops the unit. The next wait is then a whole number of seconds from 4 to
    /// 6.
    /// </summary>
    private void LobbyMove() {
        if(MyObject.myChar.NowScene == "Lobby") {
            lobbyTime += Time.deltaTime;

            if(lobbyTime > lobbyMoveTime) {
                int temp = UnityEngine.Random.Range(0, 2);
                if(temp == 0) {
                    lobbyMove = true;
                    // Integer Range excludes its upper bound, so after scaling by 0.1 targets fall
                    // within x −2.2 to 2.1 and y −1.8 to 2.9.
                    int PosX = UnityEngine.Random.Range(-22, 22);
                    int PosY = UnityEngine.Random.Range(-18, 30);
                    DesPos = new Vector3(PosX * 0.1f, PosY * 0.1f, 0);
                    
                    if (DesPos.x < transform.position.x && facingRight) {
                        Flip();
                    } else if (DesPos.x > transform.position.x && !facingRight) {
                        Flip();
                    }
                    legAnimator.SetBool("move", true);
                } else if(temp != 0)
                {
                    lobbyMove = false;
                    legAnimator.SetBool("move", false);
                }
                lobbyMoveTime = UnityEngine.Random.Range(4, 7);
                lobbyTime = 0;
                
            }
            
            if(lobbyMove) {

                // Lobby walking uses a fixed speed of 1 unit per second and stops within 0.02
                // units.
                transform.position = Vector3.MoveTowards(transform.position, DesPos, Time.deltaTime * 1f);
                distance = Vector3.Distance(transform.position, DesPos);
                if (distance < 0.02f) {
                    lobbyMove = false;
                    legAnimator.SetBool("move", false);
                }
            }
        }
    }
}
