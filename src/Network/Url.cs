/*
 * Lets any enum value be turned into the string held by its UrlAttribute, through GetUrl, which
 * hands the lookup to LabelAttributeBase.Get.
 */
using System;

namespace Network
{
    public class UrlAttribute : LabelAttributeBase
    {
        public UrlAttribute(string str) : base(str) { }
    }

    public static class UrlAttributeExtensions
    {
        public static string GetUrl(this Enum value)
        {
            return GetUrlAttribute(value); ;
        }

        static string GetUrlAttribute(Enum v)
        {
            return LabelAttributeBase.Get<UrlAttribute>(v);
        }
    }
}
