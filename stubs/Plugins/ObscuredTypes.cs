// Stand-in for the Anti-Cheat Toolkit's obscured values (CodeStage.AntiCheat.ObscuredTypes): the value is kept
// XOR-ed with a key and read back through implicit conversions, as the game's code uses it.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        const int Key = 0x5A3C96E1;
        readonly int m_Hidden;
        ObscuredInt(int _value) { m_Hidden = _value ^ Key; }
        public static implicit operator ObscuredInt(int _value) { return new ObscuredInt(_value); }
        public static implicit operator int(ObscuredInt _value) { return _value.m_Hidden ^ Key; }
        public override string ToString() { return ((int)this).ToString(); }
    }

    public struct ObscuredFloat
    {
        const int Key = 0x2E71B4C5;
        readonly int m_Hidden;
        ObscuredFloat(float _value) { m_Hidden = System.BitConverter.SingleToInt32Bits(_value) ^ Key; }
        public static implicit operator ObscuredFloat(float _value) { return new ObscuredFloat(_value); }
        public static implicit operator float(ObscuredFloat _value) { return System.BitConverter.Int32BitsToSingle(_value.m_Hidden ^ Key); }
        public override string ToString() { return ((float)this).ToString(); }
    }
}
