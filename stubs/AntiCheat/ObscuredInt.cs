// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredInt: a plain int (no obfuscation).
namespace CodeStage.AntiCheat.ObscuredTypes
{
    [System.Serializable]
    public struct ObscuredInt
    {
        int value;

        public static implicit operator ObscuredInt(int v) { return new ObscuredInt { value = v }; }
        public static implicit operator int(ObscuredInt o) { return o.value; }
        public override string ToString() { return value.ToString(); }
    }
}
