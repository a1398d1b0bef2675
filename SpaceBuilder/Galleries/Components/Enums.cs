using System;

namespace SpaceBuilder.Galleries.Components
{
    /// <summary>
    /// इस मूल्य से यह देखा जाता है कि कितना पोस्ट कोटा उपयोग किया गया
    /// </summary>
    public enum GalleryQuotaType
    {
        /// <summary>
        /// डिस्क पर कुल कितने बाइट डेटा भेजा गया है इस वैधता की जाँच की जाएगी
        /// </summary>
        Disk = 0,

        /// <summary>
        /// तस्वीर की कुल संख्या इस वैधता की जाँच की जाएगी
        /// </summary>
        Image = 1,
    }

    /// <summary>
    /// गैलरी के अंदर धागों को यह मूल्य: किस तरह से क्रमबद्ध किया जाता है
    /// </summary>
    public enum GalleryThreadSortBy
    {
        /// <summary> 
        /// अंतिम पोस्ट तिथि (नवीनतम बाद में आता है)
        /// </summary>
        MostRecent = 0,

        /// <summary>
        /// कुल जवाब (न्यू बाद में आता है)
        /// </summary>
        TotalReplies = 1,

        /// <summary>
        /// जितनी बार यह एक बार देख लिया गया (नया बाद में आता है)
        /// </summary>
        TotalViews = 2,

        /// <summary>
        /// औसत रेटिंग क्रमबद्ध (सबसे नया बाद में आता है)
        /// </summary>
        TotalRatings  = 3,

        /// <summary>
        /// उनके विषय पर क्रमबद्ध
        /// </summary>
        Subject  = 4,
    }

    /// <summary>
    /// छवि की एक बार निष्पादित करते समय किया जाएगा कि क्रिया बताता है
    /// </summary>
    public enum ImageLinkType
    {
        /// <summary> 
        /// कोई कार्रवाई नहीं होगी
        /// </summary>
        Nothing = 0,

        /// <summary>
        /// छवि विवरण पृष्ठ यात्रा  और दृश्य लॉग अपडेट किया जाएगा
        /// </summary>
        Details = 1,

        /// <summary>
        /// लिंक की गई छवि के लिए सीधे जाता है और हिट लॉग अद्यतन किया जाएगा
        /// </summary>
        Original  = 2,
    }

    /// <summary>
    /// थंबनेल पर क्लिक करने पर तस्वीर कैसे ब्राउज़ किया जाना है
    /// </summary>
    public enum PictureBrowseType
    {
        /// <summary>
        /// थंबनेल का मूल पैमाने पर दिखाया जाता है
        /// </summary>
        Thumbnail = 0,

        /// <summary>
        /// एक वर्णन और एक छवि के मूल के साथ तस्वीर विवरण
        /// </summary>
        Details = 1,

        /// <summary>
        /// स्लाइड शो मोड
        /// </summary>
        Slideshow  = 2,
    }

    /// <summary>
    /// तस्वीर जानकारी आम तौर पर इस तरीके से स्वीकार की जाएगी
    /// </summary>
    public enum PropertyFormat
    {
        /// <summary>
        /// भिन्न: (एक्सपोज़र मोड) 
        /// </summary>
        Fraction = 0,

        /// <summary>
        /// दशमलव: (क्षमता)
        /// </summary>
        Decimal = 1,

        /// <summary>
        /// तारीख  समय: (भाग रिकॉर्ड)
        /// </summary>
        DateTime = 2,

        /// <summary>
        /// स्ट्रिंग: सामन्य
        /// </summary>
        String = 3,

        /// <summary>
        /// छाँट रिक्त
        /// </summary>
        StripWhitespace = 4,

        /// <summary>
        /// यूनिकोड
        /// </summary>
        Unicode = 5,

        /// <summary>
        /// बड़े पाठ के लिए base64
        /// </summary>
        Base64  = 6,
    }

    /// <summary>
    /// RSS सुविधाओं के प्रकार को निर्धारित करता है यह गैलरी या के साथ प्रतिक्रियाएं चित्रों की
    /// </summary>
    public enum RssType
    {
        /// <summary>
        /// धागे के साथ प्रतिक्रियाएँ
        /// </summary>
        Categories = 0,

        /// <summary>
        /// चित्रों के साथ प्रतिक्रियाएँ
        /// </summary>
        Pictures = 1,
    }

    /// <summary>
    /// गैलरियों की एक सूची में आदेश में मूल्य है क्रमबद्ध किया जाएगा
    /// </summary>
    public enum SortGalleriesBy
    {
        /// <summary>
        /// निर्माण तिथि (बाद में आता है)
        /// </summary>
        CreateDate = 1,

        /// <summary>
        /// अंक दाता (नया पहले आता है)
        /// </summary>
        Points = 2,

        /// <summary>
        /// कुल तस्वीरें (नया पहले आता है)
        /// </summary>
        PictureCount = 3,

        /// <summary>
        /// कुल टिप्पणियाँ (नया बाद में आता है)
        /// </summary>
        CommentCount = 6,

        /// <summary>
        /// प्रति सप्ताह एक बार की आवृत्ति दौरा किया था (नया बाद में आता है)
        /// </summary>
        WeekHitTimes  = 11,

        /// <summary>
        /// कितनी बार कुल दौरा किया गया (बाद में आता है नया)
        /// </summary>
        HitTimes  = 12,
    }
}
