/*
 * Turns form-style key/value pairs with bracketed keys into a nested JObject. ConvertToJsonObject
 * splits each key into parts and has EnsureArrayIndexesInRange reject indexes at or beyond the
 * number of entries. AddToJsonObject then walks the parts, creating objects or arrays as it goes.
 * A part made only of digits means an array index, and pairs are applied in input order, so the
 * first key under a name decides whether it becomes an array or an object.
 */
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.WebAPI.Models.Omnidesk.Parsers
{
    public class OmnideskWebhookParser
    {
        public static JObject ConvertToJsonObject(IEnumerable<KeyValuePair<string, StringValues>> query)
        {
            var jsonObject = new JObject();
            var entries = query.ToList();

            foreach (var kv in entries)
            {
                // Brackets split the key and empty parts are dropped, so
                // object[attachments][0][url] gives object, attachments, 0, url. A key made only
                // of brackets gives no parts, and AddToJsonObject then throws on keys[0].
                var keys = kv.Key.Split(new char[] { '[', ']' }, System.StringSplitOptions.RemoveEmptyEntries);
                // Caps each index because EnsureArraySize pads arrays up to index+1. With 3
                // entries, a[5] throws before any array grows.
                EnsureArrayIndexesInRange(keys, entries.Count);
                // The cast joins several values for one key with commas, and a later duplicate
                // leaf key overwrites the earlier value.
                AddToJsonObject(jsonObject, keys, (string)kv.Value);
            }

            return jsonObject;
        }

        private static void EnsureArrayIndexesInRange(string[] keys, int limit)
        {
            var i = 0;
            // Mirrors AddToJsonObject's walk, which treats the part after an index as an object
            // key, so that part is skipped. A digit-only part too large for int fails TryParse and
            // passes here, but AddToJsonObject then throws.
            while (i < keys.Length - 1)
            {
                if (IsArrayIndex(keys[i + 1]))
                {
                    if (int.TryParse(keys[i + 1], out int index) && index >= limit)
                    {
                        throw new System.ArgumentException("Invalid array index");
                    }

                    i += 2;
                }
                else
                {
                    i += 1;
                }
            }
        }

        private static void AddToJsonObject(JObject jsonObject, string[] keys, string value)
        {
            if (keys.Length == 1)
            {
                jsonObject[keys[0]] = value;
                return;
            }

            var currentKey = keys[0];

            // Only a missing key is created. An existing value of another kind, such as a string
            // set by a shorter key, makes the later casts throw InvalidCastException.
            if (!jsonObject.ContainsKey(currentKey))
            {
                if (IsArrayIndex(keys[1]))
                {
                    jsonObject[currentKey] = new JArray();
                }
                else
                {
                    jsonObject[currentKey] = new JObject();
                }
            }

            if (IsArrayIndex(keys[1]))
            {
                if (!int.TryParse(keys[1], out int index))
                {
                    throw new System.ArgumentException("Invalid array index");
                }

                // Gaps are filled with empty JObjects, so a[2][x] on a new array adds three
                // objects and sets x on the last.
                EnsureArraySize((JArray)jsonObject[currentKey], index + 1);

                // A leaf index replaces the empty JObject with the string value, so a later
                // a[0][b] fails its cast to JObject.
                if (keys.Length == 2)
                {
                    ((JArray)jsonObject[currentKey])[index] = value;
                    return;
                }

                AddToJsonObject((JObject)((JArray)jsonObject[currentKey])[index], keys.Skip(2).ToArray(), value);
            }
            else
            {
                AddToJsonObject((JObject)jsonObject[currentKey], keys.Skip(1).ToArray(), value);
            }
        }

        private static bool IsArrayIndex(string keyPart)
        {
            // char.IsDigit also accepts non-ASCII decimal digits, which int.TryParse rejects, so
            // such a part is treated as an index and then fails to parse.
            return keyPart.All(char.IsDigit);
        }

        private static void EnsureArraySize(JArray array, int size)
        {
            while (array.Count < size)
            {
                array.Add(new JObject());
            }
        }
    }
}
