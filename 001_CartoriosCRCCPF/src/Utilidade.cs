using System;

namespace CartoriosCRC_CPF {
    public static class Utilidade {
        /// <summary>
        /// The bytes that a string of hex digits spells: "4C010301" gives 4C 01 03 01.
        /// </summary>
        public static byte[] PackH(string hex) {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++) {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }
    }
}
