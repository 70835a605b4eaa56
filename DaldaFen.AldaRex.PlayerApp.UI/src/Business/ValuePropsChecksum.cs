/*
 * Detects changes to an object's properties that were not announced through
 * INotifyPropertyChanged. The constructor takes a snapshot of each public value-type or string
 * property with a virtual getter, stored as Base64 of its UTF-16 ToString text. The
 * PropertyChanged handler refreshes the snapshot whenever the object reports that property.
 * PropertyHacks later re-reads each tracked property and lists every one whose current text no
 * longer matches its snapshot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business
{
    public class ValuePropsChecksum<T>
    {
        T _object;
        Dictionary<string, string> _valueProps = new Dictionary<string, string>();

        /// <summary>
        /// obj must implement INotifyPropertyChanged, because the constructor subscribes to that
        /// event right after taking the snapshot.
        /// </summary>
        public ValuePropsChecksum(T obj)
        {
            _object = obj;

            foreach(var prop in _object.GetType().GetProperties())
            {
                bool isValue = prop.PropertyType.IsValueType || prop.PropertyType == typeof(string);
                bool isVirtual = prop.GetGetMethod().IsVirtual;

                if (isValue && isVirtual)
                    _valueProps.Add(prop.Name, EncryptValue(prop.GetValue(_object)));
            }

            (_object as INotifyPropertyChanged).PropertyChanged += ObjectPropertyChanged;
        }

        public List<PropertyHack> PropertyHacks()
        {
            List<PropertyHack> lst = new List<PropertyHack>();
            Type t = _object.GetType();

            foreach(var item in _valueProps)
            {
                var value = t.GetProperty(item.Key).GetValue(_object); 

                // The comparison uses the ToString text, so an int changed from 5 to 7 without an
                // event is reported with Expected "5" as a string and Actual 7 as a boxed int.
                if (EncryptValue(value) != item.Value)
                {
                    lst.Add(new PropertyHack()
                    {
                        PropertyName = item.Key,
                        Expected = DecryptValue(item.Value),
                        Actual = value
                    });
                }
            }

            return lst;
        }

        void ObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events for property names that are not tracked are ignored.
            if (_valueProps.ContainsKey(e.PropertyName))
                _valueProps[e.PropertyName] = EncryptValue(sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null));
        }
        
        string EncryptValue(object value)
        {
            string str = value != null ? value.ToString() : null;
            if (str == null)
                str = "null";

            return Convert.ToBase64String(Encoding.Unicode.GetBytes(str));
        }

        string DecryptValue(string text)
        {
            return Encoding.Unicode.GetString(Convert.FromBase64String(text));
        }
    }

    public class PropertyHack
    {
        public string PropertyName { get; set; }
        public object Expected { get; set; }
        public object Actual { get; set; }
    }
}
