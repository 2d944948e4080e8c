using System.Text.Json.Serialization;

namespace PCWidget.Model
{
    /// <summary>
    /// Param_Output 클래스는 JSON 파일의 param을 맵핑하기 위한 클래스
    /// </summary>
    public class Param_Output
    {
        /// <summary>
        /// Numeric-looking values here are strings because the JSON carries them as text; parsing
        /// to numbers happens elsewhere if at all.
        /// </summary>
        public string ak { get; set; }
        public string cookieCount { get; set; }
        public string impression_bound { get; set; }
        public string textCssName { get; set; }
        public string textDescriptionLength { get; set; }
        public string textTitleLength { get; set; }
    }

    /// <summary>
    /// Output 클래스는 JSON 파일의 output을 맵핑하기 위한 클래스이며, Param_Output를 맵핑하기 위한 param이 정의됨
    /// </summary>
    public class Output
    {
        public Param_Output param { get; set; }
    }

    /// <summary>
    /// Param 클래스는 JSON 파일의 param을 맵핑하기 위한 클래스
    /// </summary>
    public class Param
    {
        public string sourceUrl { get; set; }
        public string adType { get; set; }
        public string format { get; set; }
    }

    /// <summary>
    /// Audit 클래스는 JSON 파일의 audit을 맵핑하기 위한 클래스
    /// </summary>
    public class Audit
    {
    }

    /// <summary>
    /// Function 클래스는 JSON 파일의 function을 맵핑하기 위한 클래스이며, Audit를 맵핑하기 위한 audit, Param을 맵핑하기 위한 param, Output을 맵핑하기 위한 output을 정의함
    /// </summary>
    public class Function
    {
        public string id { get; set; }
        public Audit audit { get; set; }
        /// <summary>
        /// interval and ratio are numbers in the JSON; a string there would fail deserialization.
        /// </summary>
        public int interval { get; set; }
        public int ratio { get; set; }
        public Param param { get; set; }
        public Output output { get; set; }
    }

    /// <summary>
    /// Functions 클래스는 JSON 파일의 functions을 맵핑하기 위한 클래스이며, Function을 맵핑하기 위한 function을 정의함
    /// </summary>
    public class Functions
    {
        public List<Function> function { get; set; }
    }

    /// <summary>
    /// Size_WindowInfo 클래스는 JSON 파일의 size을 맵핑하기 위한 클래스
    /// </summary>
    public class Size_WindowInfo
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    /// <summary>
    /// WindowInfo 클래스는 JSON 파일의 windowInfo을 맵핑하기 위한 클래스이며, Size_WindowInfo를 맵핑하기 위한 size, Functions를 맵핑하기 위한 functions을 정의함
    /// </summary>
    public class WindowInfo
    {
        public string id { get; set; }
        public Size_WindowInfo size { get; set; }
        public string mode { get; set; }
        public Functions functions { get; set; }
    }

    /// <summary>
    /// WindowInfoResponse 클래스는 JSON 파일의 windowInfo을 맵핑하기 위한 클래스이며, WindowInfo를 맵핑하기 위한 windowInfo을 정의함
    /// </summary>
    public class WindowInfoResponse
    {
        public WindowInfo windowInfo { get; set; }
    }

    /// <summary>
    /// Voc 클래스는 JSON 파일의 voc을 맵핑하기 위한 클래스
    /// </summary>
    public class Voc
    {
        public int progress { get; set; } 
        public string status { get; set; }
        public string submission { get; set; }
        public string pageview { get; set; }
    }

    /// <summary>
    /// Metadata_ads 클래스는 JSON 파일의 metadata을 맵핑하기 위한 클래스
    /// </summary>
    public class Metadata_ads
    {
        public string _iconWithColorTheme { get; set; }
        public string adKind { get; set; }
        public string icon { get; set; }
        public string textDescription { get; set; }
        public string textSubTitle { get; set; }
        public string textTitle { get; set; }
    }

    /// <summary>
    /// Tracking 클래스는 JSON 파일의 tracking을 맵핑하기 위한 클래스
    /// </summary>
    public class Tracking
    {
        public List<string> click { get; set; }
        public List<string> error { get; set; }
        public List<string> impression { get; set; }
    }

    /// <summary>
    /// Click 클래스는 JSON 파일의 click을 맵핑하기 위한 클래스
    /// </summary>
    public class Click
    {
        public string url { get; set; }
        public string type { get; set; }
    }

    /// <summary>
    /// Default 클래스는 JSON 파일의 default을 맵핑하기 위한 클래스
    /// </summary>
    public class Default
    {
        public string url { get; set; }
        public string hash { get; set; }
    }

    /// <summary>
    /// Content 클래스는 JSON 파일의 content을 맵핑하기 위한 클래스이며, Default를 맵핑하기 위한 default을 정의함
    /// </summary>
    public class Content
    {
        /// <summary>
        /// default is a C# keyword, so the property gets another name and the attribute maps it
        /// back to the JSON key.
        /// </summary>
        [JsonPropertyName("default")]
        public Default defaultKey { get; set; }
    }

    /// <summary>
    /// Ads 클래스는 JSON 파일의 ads을 맵핑하기 위한 클래스이며, Content를 맵핑하기 위한 content, Click를 맵핑하기 위한 click, Tracking를 맵핑하기 위한 tracking, Metadata_ads를 맵핑하기 위한 metadata, Voc를 맵핑하기 위한 voc을 정의함
    /// </summary>
    public class Ads
    {
        public string id { get; set; }
        public bool cache { get; set; }
        public string type { get; set; }
        /// <summary>
        /// Parsed from the JSON date strings; an unparsable value fails the whole response.
        /// </summary>
        public DateTime expiry { get; set; }
        public DateTime startTime { get; set; }
        public Content content { get; set; }
        public Click click { get; set; }
        public Tracking tracking { get; set; }
        public Metadata_ads metadata { get; set; }
        public Voc voc { get; set; }
    }

    /// <summary>
    /// Error 클래스는 JSON 파일의 error을 맵핑하기 위한 클래스
    /// </summary>
    public class Error
    {
        public string code { get; set; }
        public string text { get; set; }
    }

    /// <summary>
    /// GetAdResponse 클래스는 JSON 파일의 getAdResponse을 맵핑하기 위한 클래스이며, Ads를 맵핑하기 위한 ads, Error를 맵핑하기 위한 error을 정의함
    /// </summary>
    public class GetAdResponse
    {
        /// <summary>
        /// A response may carry ads, an error, or both; either can be null when absent from the
        /// JSON.
        /// </summary>
        public List<Ads> ads { get; set; }
        public Error error { get; set; }
    }
}
