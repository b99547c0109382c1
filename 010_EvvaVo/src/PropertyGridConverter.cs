/*
 * Lets a property grid order properties by PropertyOrderAttribute and show booleans as the Russian
 * words for yes and no. PropertySorter reads each property's order and sorts PropertyOrderPair
 * entries by order, then by name. It then reorders the descriptor collection by that list of
 * names. DynamicPropertyFilterAttribute only stores a property name and a value, and nothing in
 * this file reads it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;

namespace EvvaVo
{
public class PropertySorter : ExpandableObjectConverter
{
    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        return true;
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
        PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);

        ArrayList orderedProperties = new ArrayList();
        foreach (PropertyDescriptor pd in pdc)
        {
            Attribute attribute = pd.Attributes[typeof(PropertyOrderAttribute)];
            if (attribute != null)
            {
                PropertyOrderAttribute poa = (PropertyOrderAttribute)attribute;
                orderedProperties.Add(new PropertyOrderPair(pd.Name, poa.Order));
            }
            else
            {
                // Properties without the attribute get order 0. So with B at 2, A unmarked and C
                // at -1, the grid shows C, A, B.
                orderedProperties.Add(new PropertyOrderPair(pd.Name, 0));
            }
        }
        orderedProperties.Sort();

        ArrayList propertyNames = new ArrayList();
        foreach (PropertyOrderPair pop in orderedProperties)
        {
            propertyNames.Add(pop.Name);
        }

        // Sort with a name array puts the named properties first, in the array's order.
        return pdc.Sort((string[])propertyNames.ToArray(typeof(string)));
    }
}

[AttributeUsage(AttributeTargets.Property)]
public class PropertyOrderAttribute : Attribute
{
    private int _order;
    public PropertyOrderAttribute(int order)
    {
        _order = order;
    }
    public int Order
    {
        get { return _order; }
    }
}

public class PropertyOrderPair : IComparable
{
    private int _order;
    private string _name;

    public string Name
    {
        get { return _name; }
    }

    public PropertyOrderPair(string name, int order)
    {
        _order = order;
        _name = name;
    }

    /// <summary>
    /// Ascending by order. Equal orders fall back to string.Compare on the names, which is
    /// culture-sensitive.
    /// </summary>
    public int CompareTo(object obj)
    {
        int otherOrder = ((PropertyOrderPair)obj)._order;
        if (otherOrder == _order)
        {
            string otherName = ((PropertyOrderPair)obj)._name;
            return string.Compare(this._name, otherName);
        }
        else if (otherOrder > _order)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }
}

public class BooleanTypeConverter : BooleanConverter
{
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
    {
        // The value is cast to bool, so a non-bool value throws InvalidCastException; destType is
        // not consulted.
        if ((bool)value == false)
            return "Нет";
        else
            return "Да";
    }

    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
        // Only the exact string "Да" gives true; any other text, including null, gives false.
        return ((string)value == "Да");
    }
}

[AttributeUsage(AttributeTargets.Property, Inherited = true)]
public class DynamicPropertyFilterAttribute : Attribute
{
    string _propertyName;
    public string PropertyName { get { return _propertyName; } }

    string _showOn;
    public string ShowOn { get { return _showOn; } }

    public DynamicPropertyFilterAttribute(string propertyName, string value)
    {
        _propertyName = propertyName;
        _showOn = value;
    }
}
}
