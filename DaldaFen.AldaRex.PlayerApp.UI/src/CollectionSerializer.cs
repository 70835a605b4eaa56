/*
 * Reads and writes a List<T> as an XML file through one XmlSerializer per instance, and a lock on
 * that instance stops its reads and writes from overlapping. When Deserialize meets content it
 * cannot parse, it overwrites the file with an empty list and returns what it reads back.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace DaldaFen.AldaRex.PlayerApp.UI
{
    public class CollectionSerializer<T>
    {
        private readonly object _lock = new object();
        private readonly XmlSerializer _serializer = new XmlSerializer(typeof(List<T>));

        public List<T> Deserialize(string @file)
        {
            try
            {
                lock (_lock)
                {
                    object collection = null;
                    using (TextReader reader = new StreamReader(@file))
                    {
                        collection = _serializer.Deserialize(reader);
                    }
                    return collection as List<T>;
                }
            }
            catch (InvalidOperationException)
            {
                // XmlSerializer raises InvalidOperationException for unreadable content; a missing
                // file raises a different exception, which passes through uncaught.
                Serialize(@file, new List<T>());
                return Deserialize(@file);
            }
        }

        public void Serialize(string @file, List<T> items)
        {
            lock (_lock)
            {
                using (TextWriter writer = new StreamWriter(@file, false))
                {
                    _serializer.Serialize(writer, items);
                }
            }
        }
    }
}
