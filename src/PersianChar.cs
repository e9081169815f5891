using System.Collections.Generic;
using System.Text;

/// <summary>
/// Shapes Persian and Arabic text for a left-to-right text renderer: each letter takes its joined
/// form (isolated, final, initial or medial) from the Unicode presentation forms, and the order is
/// reversed, but for runs of Latin letters and digits.
/// </summary>
public class PersianChar
{
    // Each letter's first presentation form and how many forms it has, in the order isolated,
    // final, initial, medial: 4 joins on both sides, 2 only to the letter before it, 1 never.
    private static readonly Dictionary<char, KeyValuePair<int, int>> forms = new Dictionary<char, KeyValuePair<int, int>>();

    static PersianChar()
    {
        int[] arabic = { 1, 2, 2, 2, 2, 4, 2, 4, 2, 4, 4, 4, 4, 4, 2, 2, 2, 2, 4, 4, 4, 4, 4, 4, 4, 4 };
        int form = 0xFE80;
        for (int i = 0; i < arabic.Length; i++)
        {
            forms[(char)(0x0621 + i)] = new KeyValuePair<int, int>(form, arabic[i]);
            form += arabic[i];
        }
        int[] rest = { 4, 4, 4, 4, 4, 4, 4, 2, 2, 4 };
        for (int i = 0; i < rest.Length; i++)
        {
            forms[(char)(0x0641 + i)] = new KeyValuePair<int, int>(form, rest[i]);
            form += rest[i];
        }
        forms['\u067E'] = new KeyValuePair<int, int>(0xFB56, 4);
        forms['\u0686'] = new KeyValuePair<int, int>(0xFB7A, 4);
        forms['\u0698'] = new KeyValuePair<int, int>(0xFB8A, 2);
        forms['\u06A9'] = new KeyValuePair<int, int>(0xFB8E, 4);
        forms['\u06AF'] = new KeyValuePair<int, int>(0xFB92, 4);
        forms['\u06CC'] = new KeyValuePair<int, int>(0xFBFC, 4);
    }

    private static int Forms(string text, int index)
    {
        KeyValuePair<int, int> letter;
        return index >= 0 && index < text.Length && forms.TryGetValue(text[index], out letter) ? letter.Value : 0;
    }

    private static bool IsLeftToRight(char letter)
    {
        return char.IsDigit(letter) || (letter < '\u0590' && char.IsLetter(letter));
    }

    public string UnityPersianText(string text)
    {
        var shaped = new StringBuilder();
        for (int i = text.Length - 1; i >= 0; i--)
        {
            int count = Forms(text, i);
            if (IsLeftToRight(text[i]))
            {
                // A run of Latin letters or digits keeps its own order.
                int start = i;
                while (start > 0 && IsLeftToRight(text[start - 1]))
                {
                    start--;
                }
                shaped.Append(text, start, i - start + 1);
                i = start;
                continue;
            }
            if (count == 0)
            {
                shaped.Append(text[i]);
                continue;
            }
            bool joinsBefore = count >= 2 && Forms(text, i - 1) == 4;
            bool joinsAfter = count == 4 && Forms(text, i + 1) >= 2;
            int shape = joinsBefore ? (joinsAfter ? 3 : 1) : (joinsAfter ? 2 : 0);
            shaped.Append((char)(forms[text[i]].Key + shape));
        }
        return shaped.ToString();
    }
}
