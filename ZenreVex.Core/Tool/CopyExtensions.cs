using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace ZenreVex.Core.Tool
{
    /// <summary>
    /// 深拷贝扩展方法
    /// </summary>
    public static class CopyExtensions
    {
        /// <summary>
        /// A shallow loop over items, each duplicated through its own ICloneable.Clone; the result
        /// is a new List.
        /// </summary>
        public static IList<T> Clone<T>(this IList<T> listToClone) where T : ICloneable
        {
            return listToClone.Select(item => (T)item.Clone()).ToList();
        }


        /// <summary>
        /// XmlSerializer round-trip: T needs a public parameterless constructor, and only public
        /// read/write members are copied.
        /// </summary>
        public static T Clone<T>(T RealObject)
        {
            using (Stream stream = new MemoryStream())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(stream, RealObject);
                stream.Seek(0, SeekOrigin.Begin);
                return (T)serializer.Deserialize(stream);
            }
        }

    }
}
