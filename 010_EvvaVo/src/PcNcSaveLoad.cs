/*
 * Saves an object's public properties, or its public fields, to an XML file and loads them back
 * onto an existing object by member name; CheckFile separately tests a file's text against a
 * regex. SaveXml writes a root element named after the type, and SaveProperty emits one Property
 * element per member, recursing into nested classes, arrays and lists. LoadXml walks the same
 * structure: LoadProperty finds the matching property or field, and LoadArray and LoadList fill
 * collections the object already holds. Errors are logged and reported through MessageLog.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace EvvaVo
{
    public static class PcNcSaveLoad
    {
        public static bool CheckFile(string filename, string regex)
        {
            // The pattern is compiled before the try block, so an invalid pattern throws to the
            // caller, while a file that cannot be read is logged and gives false.
            Regex rx = new Regex(regex);
            try
            {
                string text = File.ReadAllText(filename);
                return rx.IsMatch(text);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                Trace.WriteLine("Ошибка чтения xml-файла машинных параметров");
                Singleton<MessageLog>.Instance.AddError("Ошибка чтения xml-файла машинных параметров");
            }
            return false;
        }

        [SuppressMessage("Microsoft.Security", "CA5369:UseXmlReaderForDeserialize", Justification = "«аписыватьс¤ только проверенные данные")]
        public static bool SaveXml(object obj, string filename, bool saveFields = false)
        {
            try
            {
                // UTF-8 with a standalone declaration. The using block disposes the writer even
                // when serialization throws, and any exception rethrown by SaveProperty lands in
                // the catch below and makes the method return false.
                using (XmlTextWriter tmr = new XmlTextWriter(filename, Encoding.UTF8))
                {
                    tmr.WriteStartDocument(true);
                    // Type names may contain characters that are not allowed in element names; for
                    // example, List`1 becomes List1.
                    string objname = GetCorrectedXmlString(obj.GetType().Name);
                    tmr.WriteStartElement(objname);
                    if (saveFields)
                    {
                        SaveFields(tmr, obj);
                    }
                    else
                    {
                        SaveProperties(tmr, obj);
                    }
                    tmr.WriteEndElement();

                    tmr.WriteEndDocument();
                    tmr.Close();
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                Trace.WriteLine("Ошибка записи xml-файла настроек: " + filename);
                Singleton<MessageLog>.Instance.AddError("Ошибка записи xml-файла настроек: " + filename);
            }
            return false;
        }

        private static void SaveProperties(XmlTextWriter xmlTextWriter, object obj)
        {
            Type type = obj.GetType();
            // Primitives, enums and types in a System namespace are written as a Value attribute,
            // in invariant culture, on the element that is already open, instead of as child
            // Property elements. This is how array and list items of such types end up as an Array
            // or List element carrying a Value attribute.
            if (!type.IsPrimitive && !type.Namespace.StartsWith("System") && !type.IsEnum)
            {
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(obj);
                foreach (PropertyDescriptor p in properties)
                {
                    object pobj = p.GetValue(obj);
                    SaveProperty(xmlTextWriter, p.Name, pobj);
                }
            }
            else
            {
                xmlTextWriter.WriteAttributeString("Value", Convert.ToString(obj, CultureInfo.InvariantCulture));
            }
        }

        private static void SaveFields(XmlTextWriter xmlTextWriter, object obj)
        {
            Type type = obj.GetType();
            if (!type.IsPrimitive && !type.Namespace.StartsWith("System") && !type.IsEnum)
            {
                // Only public fields are listed, and saveFields stays true for nested values, so
                // the whole tree is saved by fields.
                FieldInfo[] fields = obj.GetType().GetFields();
                foreach (FieldInfo f in fields)
                {
                    object fobj = f.GetValue(obj);
                    SaveProperty(xmlTextWriter, f.Name, fobj, true);
                }
            }
            else
            {
                xmlTextWriter.WriteAttributeString("Value", Convert.ToString(obj, CultureInfo.InvariantCulture));
            }
        }

        public static string GetCorrectedXmlString(string text)
        {
            // Null and empty strings come back unchanged; otherwise every character that is not a
            // letter or digit is dropped, so Dictionary`2 gives Dictionary2.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            string result = "";
            foreach (var c in text.ToCharArray())
            {
                if (char.IsLetterOrDigit(c))
                {
                    result += c.ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Writes one Property element with a Name attribute. How the value is stored depends on
        /// the runtime type's short name, so any type named Font, Color or Size takes those
        /// branches.
        /// </summary>
        public static void SaveProperty(XmlTextWriter xmlTextWriter, string name, object value, bool saveFields = false)
        {
            xmlTextWriter.WriteStartElement("Property");
            xmlTextWriter.WriteAttributeString("Name", name);
            // A null value is stored as an empty Value attribute, and the element is closed here,
            // before the try block.
            if(value == null)
            {
				xmlTextWriter.WriteAttributeString("Value", "");
				xmlTextWriter.WriteEndElement();
				return;
            }
			try
            {
                Type type = value.GetType();
                switch (type.Name)
                {
                    case "Font":
                        {
                            Font font = (Font)value;
                            xmlTextWriter.WriteStartElement("Properties");
                            xmlTextWriter.WriteAttributeString("FontFamily", font.FontFamily.Name.ToString());
                            // Size uses invariant culture so a decimal point is written whatever
                            // the locale; Style is the enum's text, such as Bold, Italic.
                            xmlTextWriter.WriteAttributeString("Size", font.Size.ToString(CultureInfo.InvariantCulture.NumberFormat));
                            xmlTextWriter.WriteAttributeString("Style", font.Style.ToString());
                            xmlTextWriter.WriteEndElement();
                        }
                        break;
                    case "Color":
                        {
                            Color color = (Color)value;
                            xmlTextWriter.WriteStartElement("Properties");
                            // Only red, green and blue are stored, so alpha is lost and loading
                            // rebuilds an opaque color.
                            xmlTextWriter.WriteAttributeString("R", color.R.ToString(CultureInfo.InvariantCulture.NumberFormat));
                            xmlTextWriter.WriteAttributeString("G", color.G.ToString(CultureInfo.InvariantCulture.NumberFormat));
                            xmlTextWriter.WriteAttributeString("B", color.B.ToString(CultureInfo.InvariantCulture.NumberFormat));
                            xmlTextWriter.WriteEndElement();
                        }
                        break;
                    case "Size":
                        {
                            Size sz = (Size)value;
                            xmlTextWriter.WriteStartElement("Properties");
                            xmlTextWriter.WriteAttributeString("Width", sz.Width.ToString(CultureInfo.InvariantCulture.NumberFormat));
                            xmlTextWriter.WriteAttributeString("Height", sz.Height.ToString(CultureInfo.InvariantCulture.NumberFormat));
                            xmlTextWriter.WriteEndElement();
                        }
                        break;
                    default:
                        // Any type whose short name contains List is treated as a collection. Each
                        // item becomes an Array or List child element holding that item's members
                        // or its Value attribute; for example, int[] {1, 2} gives two Array
                        // children with Value 1 and Value 2.
                        if (type.IsArray || type.Name.Contains("List"))
                        {
                            int i = 0;
                            foreach (var e in value as IEnumerable)
                            {
                                xmlTextWriter.WriteStartElement(type.IsArray ? "Array" : "List");
                                if (saveFields)
                                {
                                    SaveFields(xmlTextWriter, e);
                                }
                                else
                                {
                                    SaveProperties(xmlTextWriter, e);
                                }
                                xmlTextWriter.WriteEndElement();
                                i++;
                            }
                        }
                        else if (!type.IsPrimitive && !type.Namespace.StartsWith("System") && !type.IsEnum)
                        {
                            // Nested objects of non-System types write their members as Property
                            // elements directly inside this Property element.
                            if (saveFields)
                            {
                                SaveFields(xmlTextWriter, value);
                            }
                            else
                            {
                                SaveProperties(xmlTextWriter, value);
                            }
                        }
                        else if (type == typeof(float))
                        {
                            // float and double use invariant culture so files read back the same
                            // on any locale; other values fall through to plain ToString().
                            xmlTextWriter.WriteAttributeString("Value", ((float)value).ToString(CultureInfo.InvariantCulture.NumberFormat));
                        }
                        else if (type == typeof(double))
                        {
                            xmlTextWriter.WriteAttributeString("Value", ((double)value).ToString(CultureInfo.InvariantCulture.NumberFormat));
                        }
                        else
                        {
                            xmlTextWriter.WriteAttributeString("Value", value.ToString());
                        }
                        break;
                }
                xmlTextWriter.WriteEndElement();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                Trace.WriteLine("Ошибка сохранения свойства " + name);
                Singleton<MessageLog>.Instance.AddError("Ошибка сохранения свойства " + name);
                // The exception is logged here and then rethrown, so one bad property aborts the
                // whole save and SaveXml returns false.
                throw;
            }
        }

        [SuppressMessage("Microsoft.Security", "CA5369:UseXmlReaderForDeserialize", Justification = "Загружаться сўо д¬ только проверенные данные")]
        public static bool LoadXml(object obj, string filename)
        {
            try
            {
                using (XmlTextReader tmr = new XmlTextReader(filename))
                {
                    // A null XmlResolver keeps the reader from fetching external resources named
                    // in the document.
                    tmr.XmlResolver = null;
                    // MoveToContent skips the declaration and lands on the root element; the
                    // root's name is not checked against the object's type.
                    tmr.MoveToContent();
                    // obj is passed by ref, but a replacement made for a primitive root stays
                    // local to this method, so only class instances are actually updated.
                    LoadProperties(tmr, ref obj);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                Trace.WriteLine("Ошибка чтения xml-файла настроек");
                Singleton<MessageLog>.Instance.AddError("Ошибка чтения xml-файла настроек");
            }
            return false;
        }

        private static void LoadProperties(XmlReader xmlTextReader, ref object obj)
        {
            Type type = obj.GetType();
            if (!type.IsPrimitive && !type.Namespace.StartsWith("System") && !type.IsEnum)
            {
                // ReadToDescendant finds the first Property element under the current one, and
                // ReadToNextSibling steps to the following ones. This works because LoadProperty
                // closes its subtree reader, which leaves this reader at the end of the Property
                // element just handled.
                for (bool found = xmlTextReader.ReadToDescendant("Property"); found; found = xmlTextReader.ReadToNextSibling("Property"))
                {
                    LoadProperty(xmlTextReader, obj);
                }
            }
            else
            {
                // For a primitive, enum or System value, the Value attribute is converted with the
                // type's TypeConverter in invariant culture and replaces obj through ref; a
                // missing or empty Value leaves obj unchanged.
                string strValue = xmlTextReader["Value"];
                var ic = TypeDescriptor.GetConverter(type);
                if (!string.IsNullOrEmpty(strValue) && ic != null)
                {
                    obj = ic.ConvertFromInvariantString(strValue);
                }
            }
        }

        private static void SetPropertyOrField(PropertyDescriptor p, FieldInfo f, object obj, object value)
        {
            // A property takes precedence; the field is used only when no property descriptor was
            // found, and when there is neither, nothing is set.
            if (p != null)
            {
                p.SetValue(obj, value);
                return;
            }

            if(f != null)
            {
                f.SetValue(obj, value);
            }
        }

        private static void LoadProperty(XmlReader xmlTextReader, object obj)
        {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(obj);

            // Elements without a Name attribute are skipped, as are names that match neither a
            // property nor a public field of obj.
            string propertyName = xmlTextReader["Name"];
            if(string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            Type type;
            FieldInfo f = null;
            PropertyDescriptor p = pdc[propertyName];
            if (p != null)
            {
                type = p.PropertyType;
            }
            else
            {
                // Fields are matched by exact name among public fields, the same set that
                // SaveFields writes.
                f = Array.Find(obj.GetType().GetFields(), field => field.Name == propertyName);
                if (f == null)
                {
                    return;
                }
                type = f.FieldType;
            }

            string name = type.Name;
            // Read up front from the Property element itself; the Font, Color and Size branches
            // then move the subtree reader to the child Properties element.
            string strValue = xmlTextReader["Value"];

            // ReadSubtree confines every nested read to this Property element.
            XmlReader reader = xmlTextReader.ReadSubtree();
            reader.MoveToContent();
            try
            {
                switch (name)
                {
                    case "Font":
                        reader.ReadToDescendant("Properties");
                        // Size is parsed in invariant culture to match how it was written; Style
                        // goes through the FontStyle converter, which accepts text such as Bold,
                        // Italic.
                        var font = new Font(
                            reader["FontFamily"],
                            (float)Convert.ToDouble(reader["Size"], CultureInfo.InvariantCulture.NumberFormat),
                            (FontStyle)TypeDescriptor.GetConverter(typeof(FontStyle)).ConvertFromString(reader["Style"])
                            );
                        SetPropertyOrField(p, f, obj, font);
                        break;
                    case "Color":
                        reader.ReadToDescendant("Properties");
                        // Color.FromArgb with three components gives alpha 255.
                        var color = Color.FromArgb(
                            Convert.ToInt32(reader["R"], CultureInfo.InvariantCulture.NumberFormat),
                            Convert.ToInt32(reader["G"], CultureInfo.InvariantCulture.NumberFormat),
                            Convert.ToInt32(reader["B"], CultureInfo.InvariantCulture.NumberFormat)
                            );
                        SetPropertyOrField(p, f, obj, color);
                        break;
                    case "Size":
                        reader.ReadToDescendant("Properties");
                        var sz = new Size(
                            Convert.ToInt32(reader["Width"], CultureInfo.InvariantCulture.NumberFormat),
                            Convert.ToInt32(reader["Height"], CultureInfo.InvariantCulture.NumberFormat)
                            );
                        SetPropertyOrField(p, f, obj, sz);
                        break;
                    default:
                        // Collections and nested objects are loaded into the instance the member
                        // already holds and then assigned back. A member whose current value is
                        // null cannot be filled, and the resulting exception is logged like any
                        // other.
                        object objValue = p == null ? f.GetValue(obj) : p.GetValue(obj);
                        if (type.IsArray)
                        {
                            LoadArray(reader, objValue);
                            SetPropertyOrField(p, f, obj, objValue);
                        }
                        else if (type.Name.Contains("List"))
                        {
                            LoadList(reader, objValue);
                            SetPropertyOrField(p, f, obj, objValue);
                        }
                        else if(!type.IsPrimitive && !type.Namespace.StartsWith("System") && !type.IsEnum)
                        {
                            LoadProperties(reader, ref objValue);
                            SetPropertyOrField(p, f, obj, objValue);
                        }
                        else
                        {
                            // Simple types are rebuilt from the Value attribute with the type's
                            // converter in invariant culture; for a double, 1.5 reads as 1.5 on
                            // any locale.
                            SetPropertyOrField(p, f, obj, TypeDescriptor.GetConverter(type).ConvertFromInvariantString(strValue));
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // A failure on one property is logged, and loading moves on to the next property.
                Logger.LogException(ex);
                Trace.WriteLine("Ошибка загрузки свойства " + propertyName);
                Singleton<MessageLog>.Instance.AddError("Ошибка загрузки свойства " + propertyName);
            }

            // This runs after both success and failure, so the outer reader is always left at the
            // end of this Property element.
            reader.Close();
        }

        private static void LoadArray(XmlReader xmlTextReader, object obj)
        {
            Array arr = obj as Array;
            // Items are matched by position and the array is never resized: an empty array loads
            // nothing, Array elements beyond its length are ignored, and missing ones leave the
            // remaining items unchanged.
            if (arr.Length == 0) return;
            int i = 0;
            bool found = xmlTextReader.ReadToDescendant("Array");
            while(found)
            {
                if (i >= arr.Length) return;
                object value = arr.GetValue(i);
                // A primitive item is replaced through ref and written back with SetValue; a class
                // item is modified in place.
                LoadProperties(xmlTextReader, ref value);
                arr.SetValue(value, i);
                found = xmlTextReader.ReadToNextSibling("Array");
                i++;
            }
        }

        private static void LoadList(XmlReader xmlTextReader, object obj)
        {
            // The list is filled by index and never grown, so it must already hold at least as
            // many items as there are List elements; an index past the end throws, and
            // LoadProperty logs it.
            IList list = obj as IList;
            int i = 0;
            bool found = xmlTextReader.ReadToDescendant("List");
            while (found)
            {
                object value = list[i];
                LoadProperties(xmlTextReader, ref value);
                list[i] = value;
                found = xmlTextReader.ReadToNextSibling("List");
                i++;
            }
        }
    }
}
