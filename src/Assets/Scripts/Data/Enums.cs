/// <summary>
/// 게임 모드
/// </summary>
public enum GameIndex { Normal, Hard, Boss, infinite }

//게임 진행 상태
public enum StateIndex { Ready, Start, Play, EndGen, Wait, Clear, TimeOver, End }

//몬스터 이동 방향
public enum WayIndex { right, down, left, up }

//종족 (Species 1~3)
public enum TribeIndex { Human, Orc, Elf }

//공격 타입 (Type 1~4)
public enum CharacterIndex { Melee, Range, Magic, channeling }

//둔화 (0 = 없음)
public enum SlowIndex { None, IceSlow, PoisionSlow, AuraSlow }

//방어력 감소 (0 = 없음)
public enum DecreaseArmorIndex { None, DecreaseArmor1, DecreaseArmor2, DecreaseArmor3 }

//유닛 스킬
public enum SkillIndex
{
    None, IceSlow, PoisionSlow, AuraSlow, DecreaseArmor1, DecreaseArmor2, DecreaseArmor3,
    MultiShot, Berserk, SingleStun, SplashStun, Splash, HitWeakPoint, AllAttack, PierceArmor
}

//원거리 무기 효과
public enum BulletIndex { Stun, Splash, SplashStun, Weak, PierceArmor }
