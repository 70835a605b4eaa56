/*
 * Builds a flat list of property differences between Entity Framework original and current
 * DbPropertyValues. It recurses into nested DbPropertyValues and joins their names with dots, such
 * as Parent.Child. When both sets are given, each property is compared by its ToString text. With
 * only the original set, every property is reported with a null NewValue, and with only the
 * current set, with a null OldValue. With neither set it throws ArgumentNullException.
 */
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;

namespace DaldaFen.AldaRex.CRM.Domain.Helpers
{
    public class PropertyChange
    {
        public string PropertyName { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }

        public static List<PropertyChange> GetChanges(string parentPropertyName, DbPropertyValues originalValues, DbPropertyValues currentValues)
        {
            var changes = new List<PropertyChange>();

            if (originalValues != null && currentValues != null)
            {
                // Names come from the original set. If a nested current value isn't
                // DbPropertyValues, the as-cast gives null and its properties are reported as
                // removed.
                foreach (string propertyName in originalValues.PropertyNames)
                {
                    string pName = parentPropertyName != null ? parentPropertyName + "." + propertyName : propertyName;
                    if (originalValues[propertyName] is DbPropertyValues)
                        changes.AddRange(GetChanges(pName, originalValues[propertyName] as DbPropertyValues, currentValues[propertyName] as DbPropertyValues));
                    else
                    {
                        var originalValue = originalValues[propertyName]?.ToString();
                        var currentValue = currentValues[propertyName]?.ToString();
                        // Comparing text means decimals 1.0 and 1.00 count as changed, and null
                        // matches only null.
                        if (originalValue != currentValue)
                            changes.Add(new PropertyChange { PropertyName = pName, OldValue = originalValue, NewValue = currentValue });
                    }
                }
            }
            else if (originalValues != null)
            {
                foreach (string propertyName in originalValues.PropertyNames)
                {
                    string pName = parentPropertyName != null ? parentPropertyName + "." + propertyName : propertyName;
                    if (originalValues[propertyName] is DbPropertyValues)
                        changes.AddRange(GetChanges(pName, originalValues[propertyName] as DbPropertyValues, null));
                    else
                        changes.Add(new PropertyChange { PropertyName = pName, OldValue = originalValues[propertyName]?.ToString(), NewValue = null });
                }
            }
            else if (currentValues != null)
            {
                foreach (string propertyName in currentValues.PropertyNames)
                {
                    string pName = parentPropertyName != null ? parentPropertyName + "." + propertyName : propertyName;
                    if (currentValues[propertyName] is DbPropertyValues)
                        changes.AddRange(GetChanges(pName, null, currentValues[propertyName] as DbPropertyValues));
                    else
                        changes.Add(new PropertyChange { PropertyName = pName, OldValue = null, NewValue = currentValues[propertyName]?.ToString() });
                }
            }
            else
                throw new System.ArgumentNullException();

            return changes;
        }

        public override string ToString()
        {
            // Null values print as nothing, so a cleared value looks like "Name: a -> ".
            return PropertyName + ": " + OldValue + " -> " + NewValue;
        }
    }
}
