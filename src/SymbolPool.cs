/*
 * Holds a fixed set of 31 symbol strings and maps each one to an image file name. Both are built
 * once in the static constructor: Symbols gives the order, and FileMap, read by GetFileName, must
 * hold a key for every entry in that list.
 */
using System.Collections.Generic;

public class SymbolPool
{
  /// <summary>
  /// Public static fields, so the list and the map are shared by every caller.
  /// </summary>
  public static List<string> Symbols;
  public static Dictionary<string, string> FileMap;
  static SymbolPool()
  {
    // The list order follows the numeric prefixes of the file names, 1 to 31.
    var list = new List<string>();
    list.Add("©");
    list.Add("★");
    list.Add("☆");
    list.Add("ټ");
    list.Add("Җ");
    list.Add("Ω");
    list.Add("Ѭ");
    list.Add("Ѽ");
    list.Add("ϗ");
    list.Add("ϫ");
    list.Add("Ϭ");
    list.Add("Ϟ");
    list.Add("Ѧ");
    list.Add("ӕ");
    list.Add("Ԇ");
    list.Add("Ӭ");
    list.Add("҈");
    list.Add("Ҋ");
    list.Add("ѯ");
    list.Add("¿");
    list.Add("¶");
    list.Add("Ͼ");
    list.Add("Ͽ");
    list.Add("Ψ");
    list.Add("Ѫ");
    list.Add("Ҩ");
    list.Add("҂");
    list.Add("Ϙ");
    list.Add("ζ");
    list.Add("ƛ");
    list.Add("ѣ");
    Symbols = list;
    // Dictionary.Add throws ArgumentException on a duplicate key, so each symbol may appear only
    // once.
    var dictionary = new Dictionary<string, string>();
    dictionary.Add("©", "1-copyright.png");
    dictionary.Add("★", "2-filledstar.png");
    dictionary.Add("☆", "3-hollowstar.png");
    dictionary.Add("ټ", "4-smileyface.png");
    dictionary.Add("Җ", "5-doublek.png");
    dictionary.Add("Ω", "6-omega.png");
    dictionary.Add("Ѭ", "7-squidknife.png");
    dictionary.Add("Ѽ", "8-pumpkin.png");
    dictionary.Add("ϗ", "9-hookn.png");
    dictionary.Add("ϫ", "10-teepee.png");
    dictionary.Add("Ϭ", "11-six.png");
    dictionary.Add("Ϟ", "12-squigglyn.png");
    dictionary.Add("Ѧ", "13-at.png");
    dictionary.Add("ӕ", "14-ae.png");
    dictionary.Add("Ԇ", "15-meltedthree.png");
    dictionary.Add("Ӭ", "16-euro.png");
    dictionary.Add("҈", "17-circle.png");
    dictionary.Add("Ҋ", "18-nwithhat.png");
    dictionary.Add("ѯ", "19-dragon.png");
    dictionary.Add("¿", "20-questionmark.png");
    dictionary.Add("¶", "21-paragraph.png");
    dictionary.Add("Ͼ", "22-rightc.png");
    dictionary.Add("Ͽ", "23-leftc.png");
    dictionary.Add("Ψ", "24-pitchfork.png");
    dictionary.Add("Ѫ", "25-tripod.png");
    dictionary.Add("Ҩ", "26-cursive.png");
    dictionary.Add("҂", "27-tracks.png");
    dictionary.Add("Ϙ", "28-balloon.png");
    dictionary.Add("ζ", "29-weirdnose.png");
    dictionary.Add("ƛ", "30-upsidedowny.png");
    dictionary.Add("ѣ", "31-bt.png");
    FileMap = dictionary;
  }

  public static string GetFileName(string symbol)
  {
    // The indexer throws KeyNotFoundException for a symbol not in the map and
    // ArgumentNullException for null.
    return FileMap[symbol];
  }
}
