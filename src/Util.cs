/*
 * Converts an integer to a Roman numeral by greedy recursion: each call peels off the largest
 * symbol or subtractive pair that fits and recurses on the rest.
 */
using System;
using GTA;
using GTA.Native;

namespace GTA_Zombie
{
    public class Util
    {
        public static string ToRomanNumeral(int number)
        {
            // Accepts 0 to 3999, and 0 gives an empty string, which is also where each recursion
            // ends. For example, 1994 gives M, then CM for 994, XC for 94 and IV for 4, so
            // MCMXCIV.
            if (number < 0 || number > 3999) throw new ArgumentOutOfRangeException("insert value betwheen 1 and 3999");
            if (number < 1) return string.Empty; 
            if (number >= 1000) return "M" + ToRomanNumeral(number - 1000);
            if (number >= 900) return "CM" + ToRomanNumeral(number - 900); 
            if (number >= 500) return "D" + ToRomanNumeral(number - 500);
            if (number >= 400) return "CD" + ToRomanNumeral(number - 400);
            if (number >= 100) return "C" + ToRomanNumeral(number - 100); 
            if (number >= 90) return "XC" + ToRomanNumeral(number - 90);
            if (number >= 50) return "L" + ToRomanNumeral(number - 50); 
            if (number >= 40) return "XL" + ToRomanNumeral(number - 40);
            if (number >= 10) return "X" + ToRomanNumeral(number - 10);
            if (number >= 9) return "IX" + ToRomanNumeral(number - 9); 
            if (number >= 5) return "V" + ToRomanNumeral(number - 5);
            if (number >= 4) return "IV" + ToRomanNumeral(number - 4); 
            if (number >= 1) return "I" + ToRomanNumeral(number - 1);
            throw new ArgumentOutOfRangeException("something bad happened");
        }
    }        
}
