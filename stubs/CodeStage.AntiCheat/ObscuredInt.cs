// Stand-in for the anti-cheat asset's ObscuredInt (CodeStage.AntiCheat.ObscuredTypes): holds a plain int.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        /// <summary>
        /// Stores the int unencrypted, unlike the asset's ObscuredInt, which keeps it encrypted.
        /// </summary>
        int value;

        ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt o) => o.value;
        public static ObscuredInt operator ++(ObscuredInt o) => new ObscuredInt(o.value + 1);
        public static ObscuredInt operator --(ObscuredInt o) => new ObscuredInt(o.value - 1);

        public override string ToString() => value.ToString();
    }
}
