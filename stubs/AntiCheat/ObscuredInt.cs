// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredInt: an int kept XOR-ed with a random key in memory, its plain copy checked on every read.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        // default(ObscuredInt) is 0: key 0, hidden 0, plain copy 0
        private int currentCryptoKey;
        private int hiddenValue;
        // the plain copy a memory scanner finds; changing it alone is what the detector catches
        private int fakeValue;

        private ObscuredInt(int value)
        {
            currentCryptoKey = Random.Shared.Next(1, int.MaxValue);
            hiddenValue = value ^ currentCryptoKey;
            fakeValue = value;
        }

        private int InternalDecrypt()
        {
            int value = hiddenValue ^ currentCryptoKey;
            if (value != fakeValue)
                ObscuredCheatingDetector.OnCheatingDetected();
            return value;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.InternalDecrypt();
        }

        public static ObscuredInt operator ++(ObscuredInt input)
        {
            return new ObscuredInt(input.InternalDecrypt() + 1);
        }

        public static ObscuredInt operator --(ObscuredInt input)
        {
            return new ObscuredInt(input.InternalDecrypt() - 1);
        }

        public bool Equals(ObscuredInt other)
        {
            return InternalDecrypt() == other.InternalDecrypt();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt && Equals((ObscuredInt)obj);
        }

        public override int GetHashCode()
        {
            return InternalDecrypt().GetHashCode();
        }

        public override string ToString()
        {
            return InternalDecrypt().ToString();
        }
    }
}
