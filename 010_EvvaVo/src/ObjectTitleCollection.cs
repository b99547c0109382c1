/*
 * Lets a List<T> appear in a property grid as an expandable node whose children are its elements.
 * ObjectTitleCollection answers the type-descriptor queries itself, building one
 * ObjectTitleCollectionPropertyDescriptor per index whenever the grid asks for properties. Each
 * descriptor reads its element and asks the collection back for the title and description.
 * ObjectTitleCollectionConverter supplies the one-line text shown on the collapsed node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

namespace EvvaVo
{
    public class ObjectTitleCollectionConverter<T> : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value, Type destType)
        {
            // Only string conversion of a collection is changed. Any other request goes to
            // ExpandableObjectConverter, which still provides the expandable child list.
            if (destType == typeof(string) && value is ObjectTitleCollection<T>)
            {
                return ((ObjectTitleCollection<T>)value).GetDisplayValue();
            }
            return base.ConvertTo(context, culture, value, destType);
        }
    }

    [Category("Категория")]
    [DisplayName("Титул")]
    [Description("Описание")]
    [Editor(typeof(NoEditor), typeof(UITypeEditor))]
    public abstract class ObjectTitleCollection<T> : List<T>, ICustomTypeDescriptor
    {
        protected OnDisplayName<T> _delegateDisplayName = null;

        protected string _constDisplayValue = "";

        public ObjectTitleCollection()
            : base()
        {
        }

        public ObjectTitleCollection(List<T> list)
            : base()
        {
            // Copies the element references one by one. Passing null throws
            // NullReferenceException.
            list.ForEach(delegate(T c)
            {
                Add(c);
            });
        }

        /// <summary>
        /// These members forward to TypeDescriptor with noCustomTypeDesc set to true. That reads
        /// the class's own attributes and converters without calling back into this descriptor and
        /// looping.
        /// </summary>
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Each descriptor reads from the collection itself, so the collection is the owner of
            // every property.
            return this;
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored, so filtered and unfiltered requests return the same
            // list.
            return GetProperties();
        }

        /// <summary>
        /// Descriptors are built fresh on each call, one per current element, named "#0", "#1" and
        /// so on. A list of three elements yields three entries.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);
            for (int i = 0; i < Count; i++)
            {
                ObjectTitleCollectionPropertyDescriptor<T> pd = new ObjectTitleCollectionPropertyDescriptor<T>(this, i);
                pdc.Add(pd);
            }
            return pdc;
        }

        /// <summary>
        /// A DisplayNameCallback, if set, overrides GetCustomDisplayName and so also any numbering
        /// a subclass adds.
        /// </summary>
        public virtual string GetDisplayName(int index, string defaultDisplayName)
        {
            if (_delegateDisplayName != null)
            {
                return _delegateDisplayName(this, index);
            }
            return GetCustomDisplayName(index, defaultDisplayName);
        }

        public virtual string GetCustomDisplayName(int index, string defaultDisplayName)
        {
            return defaultDisplayName;
        }

        public virtual string GetDisplayValue()
        {
            return _constDisplayValue;
        }

        public virtual string GetDescription(int index, string defaultDescription)
        {
            return defaultDescription;
        }

        public OnDisplayName<T> DisplayNameCallback
        {
            get { return _delegateDisplayName; }
            set { _delegateDisplayName = value; }
        }

        public string ConstDisplayValue
        {
            get { return _constDisplayValue; }
            set { _constDisplayValue = value; }
        }
    }


    public class ObjectTitleCollectionPropertyDescriptor<T> : PropertyDescriptor
    {
        protected ObjectTitleCollection<T> _collection = null;
        /// <summary>
        /// Position in the collection, fixed at creation. If the list later shrinks below it, every
        /// access that indexes the list throws ArgumentOutOfRangeException.
        /// </summary>
        protected int _internal_index = -1;

        public ObjectTitleCollectionPropertyDescriptor(ObjectTitleCollection<T> coll,
            int internal_index)
            : base("#" + internal_index.ToString(), null)
        {
            _collection = coll;
            _internal_index = internal_index;
        }

        public override AttributeCollection Attributes
        {
            get { return new AttributeCollection(null); }
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override Type ComponentType
        {
            get { return _collection.GetType(); }
        }

        public override string DisplayName
        {
            get { return _collection.GetDisplayName(_internal_index, base.DisplayName); }
        }

        public override string Description
        {
            get
            {
                // The element's ToString is the default description, so a null element throws
                // here.
                T ori;
                ori = _collection[_internal_index];
                return _collection.GetDescription(_internal_index, ori.ToString());
            }
        }

        public override object GetValue(object component)
        {
            return _collection[_internal_index];
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type PropertyType
        {
            // Uses the runtime type of the element, not T, so the grid picks editors and
            // converters for the actual subclass.
            get { return _collection[_internal_index].GetType(); }
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }

        public override void SetValue(object component, object value)
        {
        }
    }
}
