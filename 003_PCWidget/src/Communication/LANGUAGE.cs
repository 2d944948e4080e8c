using System.Text.Json.Serialization;
using PCWidget.Utility;

namespace PCWidget.Communication;

[JsonConverter(typeof(CustomEnumConverter<LANGUAGE>))]
public enum LANGUAGE : byte
{
    /// <summary>
    /// Values are device language codes, not positions. Listing order differs from numeric order
    /// and there are gaps, so never derive a value from its place in the list.
    /// </summary>
    ENGLISH = 2,                  // LANGUAGE_EN: English(United States)
    FRENCH = 3,                   // LANGUAGE_FR: French(France)
    SPANISH = 10,                 // LANGUAGE_ES: Spanish(Latin America)
    GERMAN = 4,                   // LANGUAGE_DE: German(Germany)
    ITALIAN = 5,                  // LANGUAGE_IT: Italian(Italy)
    PORTUGUESE = 8,               // LANGUAGE_PT: Portuguese(Brazil)
    DUTCH = 20,                   // LANGUAGE_NL: Dutch(Netherlands)
    SWEDISH = 11,                 // LANGUAGE_SV: Swedish(Sweden)
    FINNISH = 22,                 // LANGUAGE_FI: Finnish(Finland)
    POLISH = 30,                  // LANGUAGE_PL: Polish(Poland)
    TURKISH = 12,                 // LANGUAGE_TR: Turkish(Turkey)
    RUSSIAN = 9,                  // LANGUAGE_RU: Russian(Russia)
    CHINESE_SIMPLIFIED = 13,      // LANGUAGE_ZH: Chinese(People’s Republic of China)
    /// <summary>
    /// Traditional Chinese holds the lowest value, 1.
    /// </summary>
    CHINESE_TRADITIONAL = 1,      // LANGUAGE_ZH: Chinese(Taiwan)
    JAPANESE = 6,                 // LANGUAGE_JA: Japanese(Japan)
    KOREAN = 7,                   // LANGUAGE_KO: Korean(Republic of Korea)
};
