/*
 * Builds and serves two block libraries for a function-block editor. Standard blocks are read once
 * at construction from Blocks.xml in the working directory, or from the embedded Blocks resource
 * when that file is missing or fails to parse. User blocks are added later through import. Callers
 * that ask for a block to place get a deep clone, so editing it never changes the library entry.
 * Imports can raise ChangeUserObjects so menus rebuild, the user library can be walked recursively
 * for nested block IDs, and it can be written back to XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace FBComponents
{
    public class FBComponentManager
    {
        /// <summary>
        /// Библиотека базовых компонентов
        /// </summary>
        List<BlockGraph> listBaseObjects = new List<BlockGraph>();

        /// <summary>
        /// Библиотека пользовательских компонентов
        /// </summary>
        List<UserBlockGraphFull> listUserObjects = new List<UserBlockGraphFull>();

        private FBComponentsSettings componentsSettings;

        /// <summary>
        /// Параметры компонентов
        /// </summary>
        public FBComponentsSettings ComponentsSettings
        {
            get { return componentsSettings; }
            set { componentsSettings = value; }
        }

        public event EventHandler ChangeUserObjects = null;

        /// <summary>
        /// The file is tried first and the resource only when the file attempt returns false.
        /// listBaseObjects is not cleared between the two attempts, so blocks added before a
        /// mid-file exception stay in the library ahead of the resource blocks.
        /// </summary>
        public FBComponentManager()
        {
            if (!ParsingBlocksXML("Blocks.xml"))
                ParsingBlocksXML();
        }

        /// <summary>
        /// Из ресурса Blocks наполняем библиотеку стандартных компонентов 
        /// </summary>
        private bool ParsingBlocksXML()
        {
            XmlDocument xDoc = null;
            try
            {
                xDoc = new XmlDocument();
                // LoadXml parses the resource as XML text. A parse error is logged and reported as
                // false, and the constructor does nothing further with that result.
                xDoc.LoadXml(Properties.Resources.Blocks);
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return false;
            }

            return ParsingBlocksXML(xDoc);
        }

        /// <summary>
        /// Из файла Blocks.xml наполняем библиотеку стандартных компонентов 
        /// </summary>
        /// <param name="FileName">Имя файла</param>
        private bool ParsingBlocksXML(string FileName)
        {
            XmlDocument xDoc = null;

            // A missing file is not logged; it just returns false so the constructor falls back to
            // the embedded resource. A relative name such as Blocks.xml is resolved against the
            // process's current directory.
            if (!File.Exists(FileName))
                return false;

            try
            {
                xDoc = new XmlDocument();
                xDoc.Load(FileName);
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return false;
            }
            return ParsingBlocksXML(xDoc);
        }

        /// <summary>
        /// Из документа XML наполняем библиотеку стандартных компонентов 
        /// </summary>
        /// <param name="xd">Документ XML</param>
        private bool ParsingBlocksXML(XmlDocument xd)
        {
            if (xd == null)
                return false;

            XmlNode root = null;
            try
            {
                // The XPath //Root matches the first Root element anywhere in the document, the
                // document element included.
                root = xd.DocumentElement.SelectSingleNode("//Root");
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return false;
            }
            // Without a Root element nothing is added and false is returned.
            if (root == null)
                return false;

            try
            {
                // Every child node of Root becomes one library entry. Root must hold only
                // elements: a comment or text child has null Attributes, so the attribute lookup
                // throws and the outer catch ends the whole load.
                for (int i = 0; i < root.ChildNodes.Count; i++)
                {
                    BlockGraph blockGraph = new BlockGraph();

                    XmlNode block = root.ChildNodes[i];

                    if (block.Attributes["BlockType"] != null)
                    {
                        string str = block.Attributes["BlockType"].Value.ToString();
                        // IsDefined is case-sensitive, so "timer" does not match TIMER. An unknown
                        // or absent BlockType leaves the model as the BlockGraph constructor made
                        // it, and the entry is still added below.
                        if (Enum.IsDefined(typeof(SoftPLCObjectType), str))
                        {
                            SoftPLCObjectType typeObjectPLC = (SoftPLCObjectType)Enum.Parse(typeof(SoftPLCObjectType), str);
                            // EMPTY and CONNECT are not blocks. The break stops reading this and
                            // every later entry, yet the method still returns true, so the
                            // resource is not tried.
                            if (typeObjectPLC == SoftPLCObjectType.EMPTY ||
                                typeObjectPLC == SoftPLCObjectType.CONNECT)
                            { 
                                System.Windows.Forms.MessageBox.Show("Ошибка чтения из XML файла!");
                                break;
                            }
                            else
                            {
                                // The model class depends on the type. The in/out variants share
                                // one class, both timer types share another, COUNTER and CDRIVE
                                // each have their own, and any other type gets a plain Block.
                                if (typeObjectPLC == SoftPLCObjectType.IN ||
                                    typeObjectPLC == SoftPLCObjectType.OUT ||
                                    typeObjectPLC == SoftPLCObjectType.IN_SYNCH ||
                                    typeObjectPLC == SoftPLCObjectType.OUT_SYNCH)
                                    blockGraph.ModelPlcObject = new InOutBlock();
                                else if (typeObjectPLC == SoftPLCObjectType.TIMER ||
                                         typeObjectPLC == SoftPLCObjectType.TRUETIMER)
                                    blockGraph.ModelPlcObject = new FB_Timer();
                                else if (typeObjectPLC == SoftPLCObjectType.COUNTER)
                                    blockGraph.ModelPlcObject = new FB_Counter();
                                else if (typeObjectPLC == SoftPLCObjectType.CDRIVE)
                                    blockGraph.ModelPlcObject = new FB_CDrive();
                                else 
                                    blockGraph.ModelPlcObject = new Block();

                                // The type is set after construction because one class serves
                                // several types: TIMER and TRUETIMER both create FB_Timer and
                                // differ only by this value.
                                blockGraph.ModelPlcObject.TypeObjectPLC = typeObjectPLC;
                            }
                        }
                    }
                    if (block.Attributes["SystemID"] != null)
                        blockGraph.Model.SystemID = Convert.ToUInt64(block.Attributes["SystemID"].Value);

                    if (block.Attributes["SystemName"] != null)
                        blockGraph.Model.SystemName = block.Attributes["SystemName"].Value.ToString();

                    if (block.Attributes["ShowTypeName"] != null)
                        blockGraph.ShowTypeName = Convert.ToBoolean(block.Attributes["ShowTypeName"].Value);

                    if (block.Attributes["Description"] != null)
                        blockGraph.SystemDescription = block.Attributes["Description"].Value.ToString();

                    if (block.Attributes["CanChangeInputs"] != null)
                        blockGraph.Model.CanChangeInputs = Convert.ToBoolean(block.Attributes["CanChangeInputs"].Value);

                    if (block.Attributes["Group"] != null)
                    {
                        string str = block.Attributes["Group"].Value.ToString();
                        // An unknown group name is skipped silently, and the block keeps its
                        // default group.
                        if (Enum.IsDefined(typeof(GroupBlocks), str))
                        {
                            GroupBlocks GroupeBlock = (GroupBlocks)Enum.Parse(typeof(GroupBlocks), str);
                            blockGraph.Model.BlockGroup = GroupeBlock;
                        }
                    }
                    // Children named Inputs and Outputs are handled in document order. Several
                    // sections of the same kind all append, and children with other names are
                    // ignored.
                    for (int j = 0; j < block.ChildNodes.Count; j++)
                    {
                        XmlNode Inputs = block.ChildNodes[j];
                        if (Inputs.Name == "Inputs")
                        {
                            //добавляем входы
                            for (int k = 0; k < Inputs.ChildNodes.Count; k++)
                            {
                                // These are the defaults for missing attributes. No Type gives an
                                // empty string, which Enum.Parse rejects, so the contact ends up
                                // as TypeValue.None. A missing ShowName means the name is shown.
                                string type = "";
                                TypeValue typeValue = TypeValue.None;
                                string name = "";
                                string description = "";
                                bool showName = true;

                                XmlNode input = Inputs.ChildNodes[k];
                                
                                if (input != null)
                                {
                                    if (input.Attributes["Type"] != null)
                                        type = input.Attributes["Type"].Value.ToString();

                                    if (input.Attributes["ShowName"] != null)
                                        showName = Convert.ToBoolean(input.Attributes["ShowName"].Value);

                                    if (input.Attributes["Name"] != null)
                                        name = input.Attributes["Name"].Value.ToString();

                                    if (input.Attributes["Description"] != null)
                                        description = input.Attributes["Description"].Value.ToString();
                                }

                                // Parsing ignores case here, so "analog" yields Analog, unlike
                                // BlockType and Group above. A failure is logged and the contact
                                // is still added with None.
                                try { typeValue = (TypeValue)Enum.Parse(typeof(TypeValue), type, true); }
                                catch(Exception e) { EvvaVo.Logger.LogException(e); typeValue = TypeValue.None; }

                                // Contacts are added one at a time in XML order.
                                AddContact(ref blockGraph, IOType.Input, name, typeValue, showName, description);
                            }
                        }
                        if (Inputs.Name == "Outputs")
                        {
                            //добавляем выходы
                            for (int k = 0; k < Inputs.ChildNodes.Count; k++)
                            {
                                // Outputs are read the same way as inputs; only the IOType passed
                                // below differs.
                                string type = "";
                                TypeValue typeValue = TypeValue.None;
                                string name = "";
                                string description = "";
                                bool showName = true;

                                XmlNode input = Inputs.ChildNodes[k];
                                
                                if (input != null)
                                {
                                    if (input.Attributes["Type"] != null)
                                        type = input.Attributes["Type"].Value.ToString();

                                    if (input.Attributes["ShowName"] != null)
                                        showName = Convert.ToBoolean(input.Attributes["ShowName"].Value);

                                    if (input.Attributes["Name"] != null)
                                        name = input.Attributes["Name"].Value.ToString();

                                    if (input.Attributes["Description"] != null)
                                        description = input.Attributes["Description"].Value.ToString();
                                }

                                try { typeValue = (TypeValue)Enum.Parse(typeof(TypeValue), type, true); }
                                catch(Exception e) { EvvaVo.Logger.LogException(e); typeValue = TypeValue.None; }

                                AddContact(ref blockGraph, IOType.Output, name, typeValue, showName, description);
                            }
                        }
                    }
                    // The entry is kept even when it has no BlockType or SystemID attribute.
                    listBaseObjects.Add(blockGraph);
                }
            }
            catch (Exception e)
            {
                // Any exception stops the loop. Entries already added stay in listBaseObjects and
                // the rest are dropped. When the document came from the file, the false result
                // makes the constructor try the resource next.
                EvvaVo.Logger.LogException(e);
                System.Windows.Forms.MessageBox.Show("Ошибка чтения xml коллекции: " + e.Message);
                return false;
            }
            // The result is true even when Root has no children, which leaves the library empty.
            return true;
        }


        /// <summary>
        /// Добавляем вход/выход для блока
        /// </summary>
        /// <param name="block">Блок</param>
        /// <param name="contactType">Контакт входа/выхода</param>
        /// <param name="name">Название</param>
        /// <param name="typeValue">Тип</param>
        private void AddContact(ref BlockGraph block, IOType contactType, string name, TypeValue typeValue, bool showName, string systemDescription)
        {
            if (block.Model != null)
            {
                // The block itself creates both the graphic contact and its model contact; this
                // method only checks Model first.
                block.AddContactGraphAndModel(contactType, name, typeValue, showName, systemDescription);
            }
            else
                System.Windows.Forms.MessageBox.Show("Ошибка! К объектам " + block.Model.TypeObjectPLC.ToString()
                                                     + " нельзя добавлять дополнительные контакты!");
        }

        /// <summary>
        /// Получаем новый блок типа blockType
        /// </summary>
        public BlockGraph GetNewStandartBlock(SoftPLCObjectType blockType)
        {
            // These two types are rejected before any search, which matches the parser, since it
            // never stores them.
            if (blockType == SoftPLCObjectType.EMPTY || blockType == SoftPLCObjectType.CONNECT)
            {
                System.Windows.Forms.MessageBox.Show("Ошибка: тип добавляемого объекта не является блоком.");
                return null;
            }

            BlockGraph block = new BlockGraph();
            // The result is null when the type is not in the library; SearchStandartBlock has
            // already shown the message.
            block = SearchStandartBlock(blockType);

            return block;
        }

        /// <summary>
        /// Ищем стандартный блок в библиотеке
        /// </summary>
        /// <param name="blockType">Тип искомого блока</param>
        private BlockGraph SearchStandartBlock(SoftPLCObjectType blockType)
        {
            // Find returns the first entry whose type matches. If Blocks.xml lists one type twice,
            // only the earlier entry can be reached by type; the other can still be found by
            // SystemID.
            BlockGraph block = listBaseObjects.Find(delegate(BlockGraph block1)
                                                    { return block1.Model.TypeObjectPLC == blockType; });

            if (block == null)
            {
                System.Windows.Forms.MessageBox.Show("Блок типа '" + blockType.ToString() + "' не найден в коллекции!", "Ошибка!",
                                                     System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                return null;
            }

            // The clone goes through binary serialization, so everything reachable from the
            // BlockGraph must be serializable, and the caller owns an independent copy.
            return (BlockGraph)FBComponentsCommon.DeepClone(listBaseObjects.Find(delegate(BlockGraph block2)
                                                                                 { return block2.Model.TypeObjectPLC == blockType; }));
        }
        
        /// <summary>
        /// Each block is imported with updateMenu false and the event is raised once after the
        /// loop, so subscribers rebuild their menu once per batch.
        /// </summary>
        public void ImportUserBlocks(List<UserBlockGraphFull> list, bool showMessageResult)
        {
            foreach (UserBlockGraphFull ubGraphFull in list)
            {
                ImportUserBlock(ubGraphFull, showMessageResult, false);
            }
            raiseChangeUserObjects();
        }

        /// <summary>
        /// Импортируем полноценный пользовательский блок с графическими элементами
        /// </summary>
        /// <param name="newUserBlockGraph">Новый пользовательский блок</param>
        /// <param name="showMessageResult">Показывать результат в сообщение</param>
        /// <param name="updateMenu">Обновить меню потомков после импорта</param>
        public bool ImportUserBlock(UserBlockGraphFull newUserBlockGraph, bool showMessageResult, bool updateMenu)
        {
            if (newUserBlockGraph == null)
            {
                System.Windows.Forms.MessageBox.Show("Импортируемый объект библиотеки пустой!", "Ошибка импорта",
                                                     System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }

            bool findUserBlock = false;
            // Duplicates are detected by SystemID. An existing entry is never replaced; the new
            // one is discarded.
            foreach (UserBlockGraphFull userBlockGraph in listUserObjects)
            {
                if (newUserBlockGraph.SystemID.Equals(userBlockGraph.SystemID))
                {
                    findUserBlock = true;
                    break;
                }
            }

            if (!findUserBlock)
            {
                // -1 means the block has no menu slot yet. It gets the current count as its index
                // and goes to the end; for example, with 3 user blocks it gets index 3. Any other
                // value is used as a list position, and List.Insert throws
                // ArgumentOutOfRangeException unless it lies in 0..Count. Inserting shifts later
                // entries in the list without changing their stored IndexForShowInMenu.
                if (newUserBlockGraph.IndexForShowInMenu == -1)
                {
                    newUserBlockGraph.IndexForShowInMenu = listUserObjects.Count;
                    listUserObjects.Add(newUserBlockGraph);
                }
                else
                {
                    listUserObjects.Insert(newUserBlockGraph.IndexForShowInMenu, newUserBlockGraph);
                }

                if (showMessageResult)
                    System.Windows.Forms.MessageBox.Show("Импорт объекта " + newUserBlockGraph.MainBlock.Model.SystemName +
                                                         " произведен успешно!", "Импорт", System.Windows.Forms.MessageBoxButtons.OK,
                                                         System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            else
            {
                if (showMessageResult)
                    System.Windows.Forms.MessageBox.Show("Импортируемый объект " + newUserBlockGraph.MainBlock.Model.SystemName
                                                         + " уже имеется в библиотеке компонентов!", "Импорт",
                                                         System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }

            // The event is also raised for a duplicate, because the flag is checked after both
            // branches.
            if (updateMenu)
                raiseChangeUserObjects();

            // The result is true for a duplicate as well; only a null block gives false.
            return true;
        }


        /// <summary>
        /// The live list is returned, so items added through it skip the duplicate check and raise
        /// no event.
        /// </summary>
        public List<UserBlockGraphFull> ListUserObjects
        {
            get { return listUserObjects; }
        }

        /// <summary>
        /// Получить подключенный блок (из графкой или логических библиотек)
        ///  смотря какой SystemId указан.  
        /// </summary>
        /// <param name="blockSystemID">Идентификатор блока</param>
        /// <returns>Блок</returns>
        public BlockGraph GetNewBlockBySystemID(ulong blockSystemID)
        {
            BlockGraph block = null, baseBlock = null;
            // The standard library is searched first, so a user block that shares a SystemID with
            // a standard block is never returned here.
            baseBlock = listBaseObjects.Find(block1 => { return block1.Model.SystemID.Equals(blockSystemID); });
            if (baseBlock == null)
            {
                UserBlockGraphFull userBlockGraph = GetBaseUserBlock(blockSystemID);
                if (userBlockGraph != null)
                {
                    block = (BlockGraph)FBComponentsCommon.DeepClone(userBlockGraph.MainBlock);
                    //Тип блока - Пользовательский
                    block.Model.TypeObjectPLC = SoftPLCObjectType.USER_BLOCK;
                }
            }
            else
                block = (BlockGraph)FBComponentsCommon.DeepClone(baseBlock);

            // The result is null when the ID is in neither library.
            return block;
        }

        public UserBlockGraphFull GetBaseUserBlock(ulong blockSystemID)
        {
            // Returns the stored instance itself, not a clone, matched on
            // MainBlock.Model.SystemID; null if no user block has this ID.
            return listUserObjects.Find(block => { return block.MainBlock.Model.SystemID.Equals(blockSystemID); });
        }

        public List<UserBlockGraphFull> GetListBaseUserBlocks(IEnumerable<ulong> userBlocksSystemIDs)
        {
            List<UserBlockGraphFull> userBlocksGraph = new List<UserBlockGraphFull>();
            foreach (UInt64 blockSystemID in userBlocksSystemIDs)
            {
                // Unknown IDs add null, so the result has one item per input ID, in input order.
                userBlocksGraph.Add(GetBaseUserBlock(blockSystemID));
            }
            return userBlocksGraph;
        }

       //получает список идентификаторов пользовательских блоков всех уровней
        public HashSet<ulong> GetAllSytemIDsFromListUserBlocksID(HashSet<ulong> listSurfaceUserBlocksID)
        {
            // The set starts as a copy of the input, so the surface IDs are part of the result,
            // and the HashSet merges IDs reached along several paths.
            HashSet<ulong> listUBsID = new HashSet<ulong>(listSurfaceUserBlocksID);

            foreach (ulong userBlockID in listSurfaceUserBlocksID)
            {
                listUBsID.UnionWith(GetAllSystemIDsFromUserBlock(userBlockID));
            }
            return listUBsID;
        }

        //получает список идентификаторов всех пользовательских блоков одного блока
        public HashSet<ulong> GetAllSystemIDsFromUserBlock(ulong userBlockSystemID)
        {
            // This is a depth-first walk over the user block's model objects. If A holds B and B
            // holds C, the result for A is {B, C}; A itself is left out. An ID that is not in the
            // user library gives an empty set.
            HashSet<ulong> listUBsID = new HashSet<ulong>();
            UserBlockGraphFull useBlockFull = GetBaseUserBlock(userBlockSystemID);
            if (useBlockFull != null)
            { 
                foreach(SoftPLCObject modelObject in useBlockFull.ListModelPlcObjects)
                {
                    if (modelObject.TypeObjectPLC.Equals(SoftPLCObjectType.USER_BLOCK))
                    {
                        // Every model object typed USER_BLOCK must be a UserBlock instance, or
                        // this cast throws InvalidCastException.
                        ulong newUserBlockSystemID = ((UserBlock)modelObject).SystemID;
                        listUBsID.Add(newUserBlockSystemID);
                        HashSet<ulong> listNext = GetAllSystemIDsFromUserBlock(newUserBlockSystemID);
                        listUBsID.UnionWith(listNext);
                    }
                }
            }
            return listUBsID;
        }

        //Поднимаем событие изменения пользовательского блока (для обновления меню)
        private void raiseChangeUserObjects()
        {
            // Subscribers receive this manager as sender and null event args.
            if (ChangeUserObjects != null)
                ChangeUserObjects(this, null);
        }

        /// <summary>
        ///  Поулчить пользовательский блок по показываемому в меню номеру
        /// </summary>
        public UserBlockGraphFull GetUserBlockByShowIndex(int userBlockShowIndex)
        {
            // The match is on the stored IndexForShowInMenu, not the list position. The result is
            // the first match when several blocks share an index, and null when none has it.
            UserBlockGraphFull userBlockGraph = listUserObjects.Find(block =>
                                                                   { return (block.IndexForShowInMenu == userBlockShowIndex); });
            return userBlockGraph;
        }

        /// <summary>
        /// Метод для создания xml-объекта, соответствующего библиотеке пользовательских блоков
        /// </summary>
        /// <param name="document">Документ XML</param>
        public XmlNode WriteToXmlUserBlocksLibrary(XmlDocument document)
        {
            // The new node is attached under the document element before it is filled, so the
            // document must already have a root element. The returned node is already in the tree.
            XmlNode nodeUserBlocksLibrary = document.CreateElement("UserBlocksLibrary");
            document.DocumentElement.AppendChild(nodeUserBlocksLibrary);
            foreach (UserBlockGraphFull userBlock in listUserObjects)
            {
                // Entries are written in list order, which can differ from menu index order after
                // Insert calls.
                nodeUserBlocksLibrary.AppendChild(userBlock.GetXmlNode(document, nodeUserBlocksLibrary));
            }
            return nodeUserBlocksLibrary;
        }

        public UserBlockGraphFull GetUserBlockByName(string nameUserBlock)
        {
            foreach (UserBlockGraphFull item in listUserObjects)
            {
                // string.Equals is ordinal and case-sensitive. The first matching user block is
                // returned, or null when none matches.
                if (item.MainBlock.Model.SystemName.Equals(nameUserBlock))
                    return item;
            }
            return null;
        }
    }
}
