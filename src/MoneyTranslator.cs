/*
 * Formats integer amounts as display text. Each method reverses the digit string with
 * reverseString, walks it starting from the ones digit, and then reverses the result back.
 * translatedComma inserts thousands separators. translatedShort keeps only the digits from the
 * millions up. translatedPriceShort abbreviates amounts with K or M.
 */
using UnityEngine;

public static class MoneyTranslator 
{
    public static string translatedShort(int coinsInt)
    {
        string coinsString = MoneyTranslator.reverseString(coinsInt.ToString());
        string result = string.Empty;
        for (int i = 0; i < coinsString.Length; i++)
        {
            // Reversed indexes 6 and higher hold the millions-and-up digits, so 12345678 gives
            // "12", and any amount below 1,000,000 gives an empty string.
            if (i > 5)
                result = result.Insert(result.Length, coinsString[i].ToString());
        }

        result = reverseString(result);

        return result;
    }

    public static string translatedComma(int price)
    {
        string priceString = reverseString(price.ToString());
        string translatedPrice = string.Empty;
        
        for (int i = 0; i < priceString.Length; i++)
        {
            translatedPrice = translatedPrice.Insert(translatedPrice.Length, priceString[i].ToString());
            // A comma follows every third digit unless that digit is the last one. So 1234567
            // builds "765,432,1", which reverses to "1,234,567", while 123456 gets no leading
            // comma.
            int mod = (i + 1) % 3;
            if (mod == 0 && (i + 1 < priceString.Length))
                translatedPrice = translatedPrice.Insert(translatedPrice.Length, ",");
        }
        translatedPrice = reverseString(translatedPrice);
        return translatedPrice;
    }

    public static string translatedPriceShort(int price)
    {
        string priceString = reverseString(price.ToString());
        string translatedPrice = string.Empty;

        if (price < 1000)
        {
            translatedPrice = price.ToString();
            return translatedPrice;
        }
        if (price < 1000000)
        {
            // Indexing from the end of the reversed string reads the original left to right and
            // keeps all but the last three digits, so 12345 becomes "12K" (truncated, not
            // rounded).
            for (int i = 0; i < priceString.Length - 3; i++)
            {
                translatedPrice = translatedPrice.Insert(translatedPrice.Length, priceString[priceString.Length - i-1].ToString());
            }
            translatedPrice = translatedPrice.Insert(translatedPrice.Length, "K");
        }
        else
        {
            for (int i = 0; i < priceString.Length - 6; i++)
            {
                // Same walk, dropping six digits: 2500000 becomes "2M".
                translatedPrice = translatedPrice.Insert(translatedPrice.Length, priceString[priceString.Length - i-1].ToString());
            }
            translatedPrice = translatedPrice.Insert(translatedPrice.Length, "M");
        }
        
        return translatedPrice;
    }

    public static string reverseString(string input)
    {
        // Builds the reversed text one character at a time; an empty input returns an empty
        // string.
        string result = string.Empty;
        int inputCount = input.Length - 1;
        for (int i = 0; i < input.Length; i++)
        {
            result = result.Insert(result.Length, input[inputCount - i].ToString());
        }
        return result;
    }

    
}
