// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredFloat: a float kept (as its bits) XOR-ed with a random key in memory, its plain copy checked on every read.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        // default(ObscuredFloat) is 0f: key 0, hidden 0, plain copy 0f
        private int currentCryptoKey;
        private int hiddenValue;
        // the plain copy a memory scanner finds; changing it alone is what the detector catches
        private float fakeValue;

        private ObscuredFloat(float value)
        {
            currentCryptoKey = Random.Shared.Next(1, int.MaxValue);
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
            fakeValue = value;
        }

        private float InternalDecrypt()
        {
            int bits = hiddenValue ^ currentCryptoKey;
            if (bits != BitConverter.SingleToInt32Bits(fakeValue))
                ObscuredCheatingDetector.OnCheatingDetected();
            return BitConverter.Int32BitsToSingle(bits);
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.InternalDecrypt();
        }

        public bool Equals(ObscuredFloat other)
        {
            return InternalDecrypt().Equals(other.InternalDecrypt());
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredFloat && Equals((ObscuredFloat)obj);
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
