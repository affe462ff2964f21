// 01_TextData 의 템플릿들 (Index = 번호, BaseTemplate)

//유닛 (1001~ 인간, 2001~ 오크, 3001~ 요정)
public class UnitTemplate : BaseTemplate
{
    public string Name;
    public string Path;                 //이미지, 프리팹 이름
    public int Grade;                   //등급 1~7
    public int GradeNum;                //등급 내 번호 (1~)
    public int Species;                 //1 인간, 2 오크, 3 요정
    public int Type;                    //1 근접, 2 원거리, 3 마법, 4 채널링
    public int CacheNum;                //PrefabManager.UnitCache 번호 (1~)
    public float Damage;
    public float UpDamage;              //레벨당 공격력
    public float Delay;                 //공격 간격 (x0.1초)
    public float MoveSpeed;
    public float Range;
    public int[] Skill;                 //스킬 번호 2개 (0 = 없음)
    public int[] SkillLv;               //스킬이 열리는 레벨
    public int[] SkillValue;
    public int[] SkillIncreaseValue;
    public string SkillName;            //스킬 애니메이션 트리거 ("none" = 없음)
    public int SkillType;
    public int SkillPos;                //1 = 그림자 위치
    public int EffectSound;             //스킬 효과음 (1~, 0 = 없음)
    public int StuffNum;                //조합 재료 종류 수 (0 = 뽑기로만)
    public int[] Stuff;                 //재료 유닛 번호
    public int[] StuffCount;            //재료 갯수
}

//스테이지 (1~120 일반, 1001~ 하드)
public class StageTemplate : BaseTemplate
{
    public float Hp;
    public float Def;
    public float Speed;
    public int Money;
    public int Ticket;
    public string EnemyName;
}

//스킬 (1001~)
public class SkillTemplate : BaseTemplate
{
    public string Name;
    public string Info;
    public int Type;                    //1 감소, 2 다중공격, 3 기절, 4 이동속도 감소, 5 추가 공격력, 6 관통
    public int Chance;
    public int IncreaseChance;
}

//UI 문구
public class UITemplate : BaseTemplate
{
    public string kor;
}

//보스 던전 (1 = 무한모드)
public class BossTemplate : BaseTemplate
{
    public string Name;
    public string Path;
    public float Hp;
    public float Def;
    public float Speed;
    public int SkillCount;
    public int[] Skill;
    public int[] SkillValue;
    public int[] Condition;             //[등급, 종족, 정예] 조건
    public int[] Reward;                //보상 아이콘 번호
    public int[] RewardValue;
}

//보물 (1001~)
public class ItemTemplate : BaseTemplate
{
    public string Name;
}

//건물 (1 건물, 2 대표유닛, 3 스킬)
public class BuildTemplate : BaseTemplate
{
    public string Name;
    public string Info;
    public string Path;
    public int Type;
    public int Cost;
    public int Value;
    public int Detail;
    public int DetailValue;
    public int Skill;
    public string SkillName;
}

//쿠폰
public class CouponTemplate : BaseTemplate
{
    public string Coupon;               //소문자
    public int RewardType;              //1 골드, 2 하트, 3 티켓, 4 큐빅
    public int RewardCount;
}
