using System;
using System.ComponentModel;

namespace EvvaVo
{
/// <summary>
/// Base for objects shown in a property grid: a property marked with DynamicPropertyFilterAttribute
/// is listed only while the named property of the same object has one of the values in ShowOn.
/// </summary>
[Serializable]
public class FilterablePropertyBase : ICustomTypeDescriptor
{
    protected PropertyDescriptorCollection GetFilteredProperties(Attribute[] attributes)
    {
        // pdc is filtered by the grid's attributes. allProps is unfiltered, so the controlling
        // property is found even when the filter hides it.
        PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
        PropertyDescriptorCollection allProps = TypeDescriptor.GetProperties(this, true);
        PropertyDescriptorCollection finalProps = new PropertyDescriptorCollection(new PropertyDescriptor[0]);

        foreach (PropertyDescriptor pd in pdc)
        {
            DynamicPropertyFilterAttribute dpf = (DynamicPropertyFilterAttribute)pd.Attributes[typeof(DynamicPropertyFilterAttribute)];
            if (dpf != null)
            {
                // PropertyName must name a property of this object. Otherwise the indexer returns
                // null and this line throws.
                object value = allProps[dpf.PropertyName].GetValue(this);
                // The value is matched by its ToString text. A null value always hides the
                // property.
                if (value == null || dpf.ShowOn.IndexOf(value.ToString()) < 0)
                    continue;
            }
            finalProps.Add(pd);
        }
        return finalProps;
    }

    public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
    public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
    public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
    public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
    public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
    public PropertyDescriptor GetDefaultProperty() { return TypeDescriptor.GetDefaultProperty(this, true); }
    public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
    public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
    public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }
    public PropertyDescriptorCollection GetProperties(Attribute[] attributes) { return GetFilteredProperties(attributes); }
    public PropertyDescriptorCollection GetProperties() { return GetFilteredProperties(null); }
    /// <summary>
    /// This object owns every property it reports, including filtered ones.
    /// </summary>
    public object GetPropertyOwner(PropertyDescriptor pd) { return this; }
}
}
