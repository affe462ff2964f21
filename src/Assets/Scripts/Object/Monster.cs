/*
 * Drives one enemy: Init, run from OnEnable, loads stats by game mode, and Update moves it around
 * a rectangle while counting down stun, burn, poison and HP-bar timers. Damage arrives through
 * BeHit, BeWeakHit, the splash methods and two static events subscribed while enabled, and each
 * hit path ends in SetHpBar and HpCheck. Outside Boss mode the monster and its HP bar are pooled
 * and returned on death.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Monster : MonoBehaviour
{
    public float maxHp, hp, def, speed;
    public bool infiniteLeft;
    /// <summary>
    /// die guards HpCheck against despawning twice; isHp tells whether a pooled HP bar is attached;
    /// canMove is cleared during PositionReset's tween.
    /// </summary>
    bool die, isHp, canMove;
    float gauge, realDamage;
    public float nowSpeed, nowdef;
    public WayIndex monsterWay;
    public Animator StunEffect;
    SpriteRenderer StunSprite; 
    GameObject HpObject;
    StageTemplate StageData;
    BossTemplate BossData;
    SpriteRenderer me;
    Vector3 hpValue;
    Transform hitPos, Shadow, damagePos;
    public bool[] slow, decreaseArmor;
    public bool burn, poison, stun;
    /// <summary>
    /// hitTime restarts at 2 seconds on each BeHit outside Boss mode; at zero Update returns the HP
    /// bar to its pool.
    /// </summary>
    float stunTime, burnTime, poisonTime, hitTime;

    //스킬
    Dictionary<int, int> bossSkill = new Dictionary<int, int>();

    /// <summary>
    /// Corners of the rectangular path: x turns at xt and xb, y at yb and yt; Init sets them per
    /// mode, smaller in Boss mode.
    /// </summary>
    float xt, xb, yt, yb;
    public Transform HpbarImage;
    HpBar HpbarScript;
    /// <summary>
    /// Child order is sprite, shadow, stun effect, hit point, damage-number point, then the HP bar
    /// holder, which is looked up only outside Boss mode; each use of HpObject sits behind a mode
    /// check.
    /// </summary>
    void Awake()
    {
        me = transform.GetChild(0).GetComponent<SpriteRenderer>();
        Shadow = transform.GetChild(1).transform;
        hitPos = transform.GetChild(3).transform;
        damagePos = transform.GetChild(4).transform;
        StunEffect = transform.GetChild(2).GetComponent<Animator>();
        StunSprite = transform.GetChild(2).GetComponent<SpriteRenderer>();

        if (MyObject.myChar.gameMode != GameIndex.Boss)
        {
            HpObject = transform.GetChild(5).gameObject;
        }
        
        slow = new bool[3];
        decreaseArmor = new bool[3];
    }

    void Update()
    {
        Move();

        //한프레임씩 줄이기
        if (stun)
        {
            stunTime -= Time.deltaTime;
            if (stunTime < 0)
            {
                stun = false;
                StunEffect.SetBool("stun", false);
            }
        }

        if (burn)
        {
            burnTime -= Time.deltaTime;
            if (burnTime < 0)
                burn = false;
        }
        if (poison)
        {
            poisonTime -= Time.deltaTime;
            if (poisonTime < 0)
                poison = false;
        }

        //히트바는 스테이지에서만
        if (MyObject.myChar.gameMode != GameIndex.Boss && hitTime > 0)
        {
            hitTime -= Time.deltaTime;
            // Only the bar is released; HpObject stays active until Init hides it on the next
            // spawn.
            if (hitTime <= 0 && isHp)
            {
                HpBarPool.Instance.hpPool.Despawn(HpbarImage);
                HpbarImage = null;
                isHp = false;
            }
        }
        
    }

    /// <summary>
    /// Init runs on every enable, so a pooled monster is reset on each respawn; infiniteLeft must
    /// be set before enabling to take effect.
    /// </summary>
    private void OnEnable(){
        Character.OnSkill+= BeSkill;
        GameManager.OnBuildSkill+= BeBuildSkill;
        Init();
    }

    private void OnDisable(){
        Character.OnSkill-= BeSkill;
        GameManager.OnBuildSkill-= BeBuildSkill;
        infiniteLeft=false;
    }

    /// <summary>
    /// Each mode fills speed, maxHp and def, clears status flags, copies them into nowSpeed and
    /// nowdef, sets path bounds, then applies armor reduction. Scale returns to one first, undoing
    /// an earlier flip.
    /// </summary>
    public void Init()
    {
        die = false;
        isHp = false;
        canMove = true;
        StunSprite.sprite = null;
        switch (MyObject.myChar.gameMode)
        {
            case GameIndex.Normal:
                transform.localScale = Vector3.one;
                monsterWay = WayIndex.right;
                StageData = GameManager.Instance.StageDataMgr.GetTemplate((ushort)MyObject.myChar.nowStage);
                HpObject.SetActive(false);
                speed = StageData.Speed;
                maxHp = StageData.Hp;
                def = StageData.Def;
                hp = maxHp;
                gauge = 1f / maxHp;
                stun = false;
                burn = false;
                poison = false;
                nowSpeed = speed;
                nowdef = def;

                //가로, 세로
                xt = 2.3f;
                xb = -2.2f;
                yt = 3.7f;
                yb = -0.85f;

                DecreaseArmor();

                break;

            case GameIndex.Hard:
                transform.localScale = Vector3.one;
                monsterWay = WayIndex.right;
                StageData = GameManager.Instance.StageDataMgr.GetTemplate((ushort)MyObject.myChar.nowStage);
                HpObject.SetActive(false);

                //가로
                xt = 2.3f;
                xb = -2.2f;

                //세로
                yt = 3.7f;
                yb = -0.85f;

                //챕터마다 FinalHp증가
                float _hpValue = StageData.Hp / 5f;

                speed = StageData.Speed;
                maxHp = StageData.Hp + _hpValue * (GameManager.Instance.subStage-1);

                def = StageData.Def;
                hp = maxHp;
                gauge = 1f / maxHp;
                stun = false;
                burn = false;
                poison = false;
                nowSpeed = speed;
                nowdef = def;

                //방어력감소
                DecreaseArmor();

                break;

            case GameIndex.infinite:
                transform.localScale = Vector3.one;
                // Starts heading left with the sprite mirrored; Move mirrors it back when it turns
                // up at xb.
                if (infiniteLeft)
                {
                    monsterWay = WayIndex.left;
                    Flip();
                }
                else
                    monsterWay = WayIndex.right;

                HpObject.SetActive(false);
                speed = 1f;
                // HP is (count / 8 + 1) times a multiplier that grows with genMonsterCount: a
                // count of 16 is in the below-30 tier, giving 3 * 50 = 150.
                if (GameManager.Instance.genMonsterCount < 10) maxHp = (GameManager.Instance.genMonsterCount / 8 + 1) * 30f;
                else if (GameManager.Instance.genMonsterCount < 30) maxHp = (GameManager.Instance.genMonsterCount / 8 + 1) * 50f;
                else if (GameManager.Instance.genMonsterCount < 50) maxHp = (GameManager.Instance.genMonsterCount / 8 + 1) * 100f;
                else if (GameManager.Instance.genMonsterCount < 80) maxHp = (GameManager.Instance.genMonsterCount / 8 + 1) * 200f;
                else if (GameManager.Instance.genMonsterCount < 150) maxHp = (GameManager.Instance.genMonsterCount / 8 + 1) * 500f;
                else if (GameManager.Instance.genMonsterCount < 180) maxHp = (GameManager.Instance.genMonsterCount / 8 + 1) * 1000f;
                else if (GameManager.Instance.genMonsterCount < 200) maxHp = (GameManager.Instance.genMonsterCount / 8 + 1) * 1500f;
                else if (GameManager.Instance.genMonsterCount < 250) maxHp = (GameManager.Instance.genMonsterCount / 8 + 1) * 2000f;
                else if (GameManager.Instance.genMonsterCount < 300) maxHp = (GameManager.Instance.genMonsterCount / 8 + 1) * 3000f;
                else if (GameManager.Instance.genMonsterCount < 350) maxHp = (GameManager.Instance.genMonsterCount / 8 + 1) * 5000f;
                else if (GameManager.Instance.genMonsterCount < 400) maxHp = (GameManager.Instance.genMonsterCount / 8 + 1) * 8000f;
                else maxHp = (GameManager.Instance.genMonsterCount / 8 + 1) * 10000f;

                if (maxHp > 1e12f) maxHp = 1e12f;

                def = GameManager.Instance.genMonsterCount / 50 + 1;
                hp = maxHp;
                gauge = 1f / maxHp;
                stun = false;
                burn = false;
                poison = false;
                nowSpeed = speed;
                nowdef = def;

                //가로, 세로
                xt = 2.3f;
                xb = -2.2f;
                yt = 3.7f;
                yb = -0.85f;

                DecreaseArmor();

                break;

            case GameIndex.Boss:
                transform.localScale = Vector3.one;
                monsterWay = WayIndex.right;
                BossData = GameManager.Instance.BossDataMgr.GetTemplate((ushort)MyObject.myChar.nowStage);

                speed = BossData.Speed * 0.1f;
                maxHp = BossData.Hp;
                def = BossData.Def;
                // Only current HP is cut, by 0.4% per level of treasureLv[6], so the boss starts
                // below a full bar: level 10 gives 96% of maxHp.
                hp = maxHp * (1-(MyObject.myChar.treasureLv[6] * 0.004f));
                gauge = 1f / maxHp;
                stun = false;
                burn = false;
                poison = false;
                nowSpeed = speed;
                nowdef = def;

                // Maps boss skill ids to values; key 1015 is read as a percent chance to block
                // hits, 1016 to resist stuns, and any 1018 entry makes Slow do nothing.
                for (int i=0; i<BossData.SkillCount; i++)
                {
                    bossSkill.Add(BossData.Skill[i], BossData.SkillValue[i]);
                }

                //가로, 세로
                xt = 1.65f;
                xb = -1.65f;
                yt = 3.3f;
                yb = -0.3f;

                DecreaseArmor();

                break;
        }
    }

    /// <summary>
    /// Loops right to xt, down to yb, left to xb, up to yt, then right again; only horizontal turns
    /// flip the sprite. A stun or a running PositionReset halts movement without changing heading.
    /// </summary>
    void Move()
    {
        if (stun) return;
        if (!canMove) return;
        switch (monsterWay)
        {
            case WayIndex.right:
                transform.Translate(Vector2.right * nowSpeed * Time.deltaTime);
                if (transform.position.x >= xt)
                {
                monsterWay = WayIndex.down;
                Flip();
                }
                break;
            
            case WayIndex.left:
                transform.Translate(Vector2.left * nowSpeed * Time.deltaTime);
                if (transform.position.x <= xb)
                {
                monsterWay = WayIndex.up;
                Flip();
                }
                break;
            
            case WayIndex.down:
                transform.Translate(Vector2.down * nowSpeed * Time.deltaTime);
                if (transform.position.y <= yb)
                monsterWay = WayIndex.left;
                break;
            
            case WayIndex.up:
                transform.Translate(Vector2.up * nowSpeed * Time.deltaTime);
                if (transform.position.y >= yt)
                monsterWay = WayIndex.right;
                break;
        }
    }

    /// <summary>
    /// Tweens back to the spawn point over one second with movement off, using the boss spawn point
    /// in Boss mode.
    /// </summary>
    void PositionReset()
    {
        canMove = false;
        if (MyObject.myChar.gameMode == GameIndex.Boss)
            transform.DOMove(GameManager.Instance.BossGenPos.transform.position, 1f).OnComplete(PositionResetEnd);
        else
            transform.DOMove(GameManager.Instance.GenPos.transform.position, 1f).OnComplete(PositionResetEnd);
    }

    /// <summary>
    /// Restores normal scale and rightward heading so the loop restarts from the spawn.
    /// </summary>
    void PositionResetEnd()
    {
        canMove = true;
        transform.localScale = Vector3.one;
        monsterWay = WayIndex.right;
    }

    /// <summary>
    /// Handler for GameManager.OnBuildSkill. Damage always lands first, with defense; skill 4 then
    /// stuns for a tenth of the skill value, and skill 5 resets position half the time, since
    /// Random.Range(0, 2) returns 0 or 1.
    /// </summary>
    public void BeBuildSkill(int _skill, float _damage = 0, float _skillValue = 0)
    {
        BeHit(_damage);

        switch (_skill)
        {
            case 4:
                BeStun(_skillValue * 0.1f);
                break;

            case 5:
                if (Random.Range(0,2) == 0)
                    PositionReset();
                break;
        }
    }

    //애니메이션시킴
    public void BeSkill(GameObject _target, string _skillName, float _damage, bool _pos = false, string _sort = "effect", bool _rotate = false, bool _flip = false, int _skillType = 0)
    {
        // Handler for Character.OnSkill, which reaches every enabled monster; the monster passed
        // as target is skipped, so only the others take the effect.
        if (_target == gameObject) return;
        if (_pos)
            GameManager.Instance.SkillSpawner(gameObject, hitPos, _skillName, _sort, _rotate, _flip, _damage);
        else
            GameManager.Instance.SkillSpawner(gameObject, Shadow, _skillName, _sort, _rotate, _flip, _damage);

        // Only skill type 0 deals damage here, as magic damage that ignores defense.
        if (_skillType == 0)
            BeHit(_damage, false, true);
    }
    
    
    /// <summary>
    /// In Boss mode the boss is disabled; otherwise die makes the pool return and CheckEnd happen
    /// once per life even if more hits follow.
    /// </summary>
    void HpCheck()
    {
        if (hp <= 0)
        {
            if (MyObject.myChar.gameMode == GameIndex.Boss)
            {
                gameObject.SetActive(false);
                GameManager.Instance.CheckEnd();
            }
            else
            {
                if (die)
                    return;
                die = true;
                if (HpbarImage != null)
                {
                    HpBarPool.Instance.hpPool.Despawn(HpbarImage);
                    HpbarImage = null;
                    isHp = false;
                }
                    
                MonsterPool.Instance.monsterPool.Despawn(gameObject.transform);
                GameManager.Instance.CheckEnd();
            }
        }
    }

    //공격받을때
    public void BeHit(float _damage, bool _cri = false, bool _magic = false, bool _pierce = false, float _pierceValue = 0)
    {
        // Boss skill 1015's value is a percent chance to block the whole hit, showing a shield and
        // skipping damage and bar updates.
        if (bossSkill.ContainsKey(1015))
        {
            if (Random.Range(0,100) < bossSkill[1015])
            {
                GameManager.Instance.SkillSpawner(gameObject, hitPos, "shield", "effect");
                return;
            }
        }

        // The first hit pulls an HP bar from the pool; later hits just restart the 2-second timer
        // Update uses to release it.
        if (MyObject.myChar.gameMode != GameIndex.Boss)
        {
            if(!isHp){
                hitTime = 2f;
                HpObject.SetActive(true);
                HpbarImage = GameManager.Instance.HpBarSpawner(HpObject.transform);
                HpbarScript = HpbarImage.GetComponent<HpBar>();
                isHp = true;
            }
            else
                hitTime = 2f;

        }

        // Each defense point removes 3% of maxHp from a hit. Magic ignores defense; pierce counts
        // only defense above the pierce value; defended results are floored with a minimum of 1.
        // Example: maxHp 1000, nowdef 2, damage 100 gives 100 - 60 = 40, or 100 - 15 = 85 with
        // pierce value 1.5.
        if (_magic)
            realDamage = _damage;
        else if (_pierce)
        {
            if (nowdef > _pierceValue)
                realDamage = Mathf.Floor(_damage - (0.03f * (nowdef - _pierceValue) * maxHp));
            else
                realDamage = _damage;
            realDamage = realDamage <= 0 ? 1 : realDamage;
        }
        else
        {
            realDamage = Mathf.Floor(_damage - (0.03f * nowdef * maxHp));
            realDamage = realDamage <= 0 ? 1 : realDamage;
        }

        hp -= realDamage;
        // The red tint tween ends in CompleteColor, which sets the sprite back to white.
        me.DOColor(Color.red, 0.1f).OnComplete(CompleteColor);
        GameManager.Instance.DamageSpawner(damagePos.position, Mathf.Floor(realDamage), _cri);
        GameManager.Instance.HitSpawner(hitPos.position);
        SetHpBar();
        HpCheck();
        
    }

    /// <summary>
    /// Same shield check and defended damage as a plain BeHit plus a weakness effect, but it
    /// neither pulls an HP bar nor restarts the hit timer, so the bar updates only if already
    /// showing.
    /// </summary>
    public void BeWeakHit(float _damage, bool _cri = false)
    {
        if (bossSkill.ContainsKey(1015))
        {
            if (Random.Range(0,100) < bossSkill[1015])
            {
                GameManager.Instance.SkillSpawner(gameObject, hitPos, "shield", "effect");
                return;
            }
        }

        GameManager.Instance.SkillSpawner(gameObject, hitPos, "weakness", "effect");
        realDamage = Mathf.Floor(_damage - (0.03f * nowdef * maxHp));
        realDamage = realDamage <= 0 ? 1 : realDamage;
        hp -= realDamage;
        me.DOColor(Color.red, 0.1f).OnComplete(CompleteColor);
        GameManager.Instance.DamageSpawner(damagePos.position, Mathf.Floor(realDamage), _cri);
        GameManager.Instance.HitSpawner(hitPos.position);
        SetHpBar();
        HpCheck();
    }

    void CompleteColor()
    {
        me.color = Color.white;
    }

    //스플래시
    public void BeSplash(float _damage)
    {

        // Hits every other monster within 0.5 on the Monster layer, each reduced by its own
        // defense; each collider there must carry a Monster.
        Collider2D[] _target = Physics2D.OverlapCircleAll(transform.position, 0.5f, 1 << LayerMask.NameToLayer("Monster"));
        if (_target.Length > 0)
        {
            for (int i=0; i<_target.Length; i++)
            {
                if (_target[i].gameObject != gameObject)
                _target[i].GetComponent<Monster>().BeHit(_damage);
            }
        }
    }

    //스플레시 스턴
    public void BeSplashStun(float _time)
    {

        // Unlike BeSplash this includes the monster itself; BeStun is reached by name, so renaming
        // it breaks this without a compile error.
        Collider2D[] _target = Physics2D.OverlapCircleAll(transform.position, 0.5f, 1 << LayerMask.NameToLayer("Monster"));
        if (_target.Length > 0)
        {
            for (int i=0; i<_target.Length; i++)
            {
                _target[i].SendMessage("BeStun", _time);
            }
        }

    }

    //스턴
    public void BeStun(float _time)
    {
        // Boss skill 1016's value is a percent chance to ignore the stun.
        if (bossSkill.ContainsKey(1016))
        {
            if (Random.Range(0,100) < bossSkill[1016])
            {
                return;
            }
        }
        stun = true;
        StunEffect.SetBool("stun", true);
        // A shorter stun never cuts a longer one still running; Update ends the stun once stunTime
        // drops below zero.
        if (_time > stunTime)
            stunTime = _time;
    } 
    
    /// <summary>
    /// Called only from Init, so later changes reach a monster on its next spawn. Example: def 3,
    /// reductions 0.5, 0.5, 0 and treasureLv[11] 5 give 3 - 1 - 1 = 1; negatives become 0.
    /// </summary>
    void DecreaseArmor()
    {
        nowdef = def -
        GameManager.Instance.decreaseArmorValue[0] -
        GameManager.Instance.decreaseArmorValue[1] -
        GameManager.Instance.decreaseArmorValue[2] -
        (MyObject.myChar.treasureLv[11] * 0.2f);

        nowdef = nowdef > 0 ? nowdef : 0;
    }

    /// <summary>
    /// Each call shifts nowSpeed by a tenth of _slow, so matching on and off calls cancel; on is
    /// floored at 0.3, off capped at base speed. Example: speed 1, _slow 5 gives 0.5. Dead monsters
    /// are left unchanged.
    /// </summary>
    public void Slow(int _type, float _slow, bool _on)
    {
        if (bossSkill.ContainsKey(1018))
        {
            return;
        }

        if (!die)
        {
            if (_on)
            {
                nowSpeed -= (_slow * 0.1f);
                slow[_type] = _on;
                StunEffect.SetBool("slow", true);
                if (nowSpeed < 0.3f)
                    nowSpeed = 0.3f;
            }
            else
            {
                nowSpeed += (_slow * 0.1f);
                slow[_type] = _on;
                StunEffect.SetBool("slow", false);
                if (nowSpeed > speed)
                    nowSpeed = speed;
            }
        }
    }

    /// <summary>
    /// Outside Boss mode only a showing pooled bar is updated; the boss reports to GameManager's
    /// boss bar instead.
    /// </summary>
    void SetHpBar()
    {
        if (MyObject.myChar.gameMode != GameIndex.Boss)
        {
            if (isHp)
                HpbarScript.SetHp(hp, maxHp);
        }
        else
        {
            GameManager.Instance.BossHpSet(false, hp, maxHp);
        }
    }

    /// <summary>
    /// Mirrors by negating x scale; Init and PositionResetEnd undo it by resetting scale to one.
    /// </summary>
    void Flip()
    {
        Vector3 _newScale = transform.localScale;
        _newScale.x *= -1;
        transform.localScale = _newScale;
    }

}
