/*
 * Holds the in-memory model of a function-block diagram: one main list of graph objects, derived
 * lists of blocks, user blocks, their system IDs and connections, and a separate list of regions.
 * Objects enter through AddFbObject, byte parsing or file loading, and leave through the
 * RemoveObject family, which also drops attached connections. After a removal, object IDs and Z
 * orders are renumbered so they stay consecutive. Connections refer to blocks by these IDs and to
 * contacts by position, so every renumbering also rewrites connection block indexes. Most changes
 * end by raising ChangedListObjects, and I/O block binding needs SetVariableStore to have been
 * called first.
 */
using FBComponents;
using EvvaVo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Region = FBComponents.Region;

namespace FBViewer
{
    /// <summary>
    /// Marked serializable so the type can be processed by BinaryFormatter, although SaveModel
    /// writes only the main object list and not this handler itself.
    /// </summary>
    [Serializable]
    public class ModelStorageHandler: IModelStorage, IPLC_Model
    {
        /// <summary>
        /// All blocks, user blocks included, that are also present in listMainPlcObjects; rebuilt
        /// from the main list by LoadModel and UpdateListsPlcObjects.
        /// </summary>
        private List<BlockGraph> listFBBlocks = new List<BlockGraph>();
        /// <summary>
        /// Subset of listFBBlocks holding only user blocks, kept in step with listUserBlocksID.
        /// </summary>
        private List<UserBlockGraphSimple> listUserBlocks = new List<UserBlockGraphSimple>();
        /// <summary>
        /// Connections from the main list; RemoveConnection, RemoveBlock and the contact-flag
        /// methods search and update this list.
        /// </summary>
        private List<ConnectionGraph> listConnections = new List<ConnectionGraph>();
        /// <summary>
        /// Primary list of every object except regions; an object's ModelPlcObject.ID is expected
        /// to match its place in the numbering 0..Count-1, which GetLastIndexObjects and
        /// changeIDObjects rely on.
        /// </summary>
        private List<SoftPLCObjectGraph> listMainPlcObjects;
        /// <summary>
        /// Regions are stored only here and never in listMainPlcObjects, so they have their own ID
        /// numbering through GetIndexForNewRegion and changeIDRegions.
        /// </summary>
        private List<RegionGraph> listRegions = new List<RegionGraph>();
        /// <summary>
        /// System IDs of user blocks, one entry per user block added, so the same ID can appear
        /// several times; ListUserBlocksIDs hands out a de-duplicated copy.
        /// </summary>
        private List<ulong> listUserBlocksID = new List<ulong>();

        /// <summary>
        /// Supplies new standard blocks by type in GetPlcObjectFromByte and base user blocks by
        /// system ID in GetFullListPlcObjectsFromList.
        /// </summary>
        FBComponentManager componentManager;

        ulong uniqueCode = 0;
        /// <summary>
        /// 0 for the main diagram; GetDataFromUserBlockGraphFull sets it to the parent level plus
        /// one when this model shows a user block's contents.
        /// </summary>
        int levelModel = 0;
        /// <summary>
        /// IDs of the enclosing blocks from the outermost level inward; has LevelModel entries
        /// after GetDataFromUserBlockGraphFull.
        /// </summary>
        int[] parentsIDs = new int[] { };

        /// <summary>
        /// Used to look up I/O variables by name when binding I/O blocks; stays null until
        /// SetVariableStore is called.
        /// </summary>
        VariableStore variableStore;

        public HashSet<UInt64> ListUserBlocksIDs { get
            {
                // A new set is built on each read, so duplicate system IDs collapse and callers
                // cannot change the internal list through it.
                return new HashSet<ulong>(listUserBlocksID);
            } }

        /// <summary>
        /// Raised with this handler as sender and null event arguments whenever the object lists or
        /// bindings change.
        /// </summary>
        public event EventHandler ChangedListObjects;

        public ModelStorageHandler(FBComponentManager componentManager)
        {
            // Only the main list is created here; the other lists are initialised at their
            // declarations.
            this.listMainPlcObjects = new List<SoftPLCObjectGraph>();
            this.componentManager = componentManager;
        }

        /// <summary>
        /// Уникальный код модели, меняется под внесёнными изменениями
        /// </summary>
        public ulong UniqueModelCode { get => uniqueCode; set => uniqueCode = value; }

        ///<inheritdoc/>
        public void UpdateUniqueCode()
        {
            // The model code is replaced by a fresh value from FbViewerCommon.NextUInt64, and
            // listeners are then notified as for any list change.
            UniqueModelCode = FbViewerCommon.NextUInt64();
            raiseChangedListObjects();
        }

        /// <summary>
        /// Уровень модели. Для отображаемой основной модели уровень равен 0.
        /// Подблоки и содержимое отображается со своей моделью с уровнем большим 0.
        ///
        /// </summary>
        public int LevelModel { get => levelModel; set => levelModel = value; }

        /// <summary>
        /// Set together with LevelModel; GetDataFromUserBlockGraphFull fills it, and
        /// SetContactValue callers pass a matching array to find nested objects.
        /// </summary>
        public int[] ParentsIDs { get => parentsIDs; set => parentsIDs = value; }

        #region Операции с объектами в моделе

        /// <summary>
        /// Добавляет графическое представление объекта и одноименную модель данных в модель
        /// </summary>
        /// <returns>true:объект добавлен, false:объект не добавлен</returns>
        public bool AddFbObject(SoftPLCObjectGraph fbObject, bool checkIndex, bool addForView)
        {
            // This overload always raises ChangedListObjects after adding.
            return AddFbObject(fbObject, checkIndex, addForView, true);
        }
		
		
        ///<inheritdoc/>
        public bool AddFbObject(SoftPLCObjectGraph fbObject, bool checkIndex, bool addForView, bool createEventForUpdateModel)
        {
            // A null object is the only case that returns false; every other call returns true,
            // even when the level check below skips storing the object.
            if (fbObject == null)
                return false;

            // Objects are stored only if their model is at level 0 or the caller forces it with
            // addForView; the non-short-circuit | evaluates both sides but gives the same result
            // as ||.
            if ((fbObject.ModelPlcObject.Level == 0) | addForView)
            {
                // Subscribing here lets static-address, bind-to-variable and name changes of I/O
                // blocks reach ModelPlcObject_OnSoftPlcObjectChanged; RemoveObject unsubscribes
                // again.
                fbObject.ModelPlcObject.OnSoftPlcObjectChanged += ModelPlcObject_OnSoftPlcObjectChanged;

                if (fbObject is BlockGraph)
                {
                    BlockGraph blockGraph = fbObject as BlockGraph;

                    // With checkIndex false, the block keeps the ID and Z order it already has, as
                    // when loading a user block's contents.
                    if(checkIndex)
                    {
                        int count = GetCountBlocks();
                        blockGraph.Model.ZOrder = GetMaxZOrder() + 1;
                        blockGraph.Model.ZOrder = count;
                        // The new ID equals the current size of the main list, which is the next
                        // free ID while IDs run 0..Count-1; for example, with five objects the
                        // block gets ID 5.
                        blockGraph.Model.ID = GetLastIndexObjects();
                    }

                    listFBBlocks.Add(blockGraph);

                    // User blocks are tracked in the block list and also in the user-block list
                    // and system-ID list, which RemoveBlock later clears in the same way.
                    if(blockGraph is UserBlockGraphSimple)
                    {
                        UserBlockGraphSimple userBlock = (blockGraph as UserBlockGraphSimple);
                        listUserBlocksID.Add(userBlock.Model.SystemID);
                        listUserBlocks.Add(userBlock);
                    }
                }
                else if (fbObject is ConnectionGraph)
                {
                    ConnectionGraph con = fbObject as ConnectionGraph;

                    // A connection gets the same next-free main-list ID as a block when checkIndex
                    // is true.
                    if (checkIndex)
                        con.Model.ID = GetLastIndexObjects();
                    listConnections.Add(con);
                }
                else if(fbObject is RegionGraph)
                {
                    RegionGraph region = fbObject as RegionGraph;
                    // Regions are always renumbered, whatever checkIndex says; the ID is the
                    // current region count, so for example the third region gets ID 2.
                    region.Model.ID = GetIndexForNewRegion();
                    listRegions.Add(region);
                }
                // Regions stay out of the main list, so they do not use up main-list IDs and are
                // not part of GetListPlcObjectsGraph.
                if(!(fbObject is RegionGraph))
                {
                    listMainPlcObjects.Add(fbObject);
                }
            }
            
            if(createEventForUpdateModel)
            {
                raiseChangedListObjects();
            }
            return true;
        }

        /// <summary>
        /// Reacts to property changes of objects in this model; only I/O block events are handled,
        /// and others are ignored.
        /// </summary>
        private void ModelPlcObject_OnSoftPlcObjectChanged(object sender, SoftPlcObjectChangedEventArgs e)
        {
            switch (e.EventBlock)
            {
                case SoftPlcObjectEvent.InOutChangeStaticAdress:
                    {
                        if (e.PlcObject is InOutBlock)
                        {
                            // The block is found by the model's ID, so it must already be in
                            // listFBBlocks.
                            BlockGraph block = GetBlockByIndex(e.PlcObject.ID);
                            if (e.NewValue)
                            {
                                // When the address becomes static, the address input contact is
                                // removed: index 0 for an IN block and index 1 for any other type,
                                // such as OUT.
                                int contactID = e.PlcObject.TypeObjectPLC != SoftPLCObjectType.IN ? 1 : 0;
                                // If the contact cannot be removed, the static-address flag is
                                // inverted back so the model does not claim a static address while
                                // still showing the input.
                                if(!block.RemoveContactGraphAndModel(IOType.Input, contactID))
                                {
                                    (e.PlcObject as InOutBlock).InvertStaticAdress();
                                    return;
                                }
                            }
                            else
                            {
                                // Turning the static address off adds back a digital input contact
                                // named "Adr".
                                block.AddContactGraphAndModel(IOType.Input, "Adr", TypeValue.Digital, true, "Значение адреса");
                            }
                        }
                        else
                        {
                            FBComponentsCommon.ShowErrorMessage("Ошибка!", "Изменился параметр статического адреса не у блока входа/выхода. Обратитесь к разработчикам.");
                        }
                    }
                    break;
                // Binding is only attempted when the flag turns on; turning it off needs no work
                // here.
                case SoftPlcObjectEvent.InOutChangeBindToVar:
                    {
                        if(sender is InOutBlock)
                        {
                            InOutBlock inOutBlock = (InOutBlock)sender;
                            if (inOutBlock != null)
                            {
                                if (e.NewValue)
                                    AcceptIoBlockToVar(inOutBlock);
                            }
                        }
                    }
                    break;
                case SoftPlcObjectEvent.InOutChangeName:
                    { 
                        if((sender is InOutBlock))
                        {
                            InOutBlock blockIO = (InOutBlock)sender;
                            // A name starting with '@' on an unbound block is taken as a request
                            // to bind to the variable named by the rest of the string.
                            if (blockIO != null && !blockIO.BindToVar && blockIO.Name[0] == '@')
                            {
                                AcceptIoBlockToVar(blockIO);
                            }
                        }                        
                    }
                    break;


            }
        }

        /// <summary>
        /// Asks the user to confirm binding to the variable whose name is the block name without
        /// '@'; refusal or an unknown name clears the bind flag again.
        /// </summary>
        private void AcceptIoBlockToVar(InOutBlock inOutBlock)
        {
            // Trim strips '@' from both ends, so "@Pump1" and "@Pump1@" both give "Pump1".
            string varName = inOutBlock.Name.Trim(new char[] { '@' });
            IoVar ioVar = variableStore.GetIoVarByName(varName);
            if (ioVar != null)
            {
                if (System.Windows.Forms.MessageBox.Show("Выполнить привязку блока к переменной с именем '" + varName + "'? Это приведет к изменению остальных его свойств.", "Привязка к переменной",
                    System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    // The variable store rewrites the block's other properties from the variable,
                    // so listeners are told that the model changed.
                    variableStore.BindBlockToVar(inOutBlock, ioVar);
                    raiseChangedListObjects();
                }
                else
                {
                    // Clearing the flag keeps the block from showing as bound after the user said
                    // no.
                    inOutBlock.SetBind(false);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Переменная с именем '" + varName + "' не найдена. Привязка выполнена не будет.", "Переменная не найдена!",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                inOutBlock.SetBind(false);
            }
        }

        /// <summary>
        /// Re-applies variable data to every I/O block already flagged as bound, for example after
        /// the variable list has changed.
        /// </summary>
        public void BindAllInOutBlocksToVariables()
        {
            foreach (var item in listFBBlocks)
			{
                if(item.Model is InOutBlock)
                {
                    InOutBlock inOutBlock = item.Model as InOutBlock;
                    if (inOutBlock.BindToVar)
                    {
                        // The flag is cleared before rebinding and set again afterwards, wrapping
                        // the BindBlockToVar call; no confirmation dialog is shown on this path.
                        inOutBlock.SetBind(false);
						string varName = inOutBlock.Name.Trim(new char[] { '@' });
		                IoVar ioVar = variableStore.GetIoVarByName(varName);
						variableStore.BindBlockToVar(inOutBlock, ioVar);
						inOutBlock.SetBind(true);
                    }
                }
			}
        }

        /// <summary>
        /// Создает объект из массива байт
        /// </summary>
        public SoftPLCObjectGraph GetPlcObjectFromByte(byte[] data, int dataOffset)
        {
            // Builds a graph object from a serialized model record; the first four bytes at
            // dataOffset hold the object type as a UInt32, and the matching model's Create reads
            // the rest from the same offset.
            int offset = dataOffset;
            SoftPLCObjectGraph result = null;

            SoftPLCObjectType objectType = (SoftPLCObjectType)BitConverter.ToUInt32(data, offset);

            // An EMPTY record gives null, and so does a standard type that the component manager
            // cannot create.
            if (objectType == SoftPLCObjectType.EMPTY)
            {
                return null;
            }
            if (objectType == SoftPLCObjectType.CONNECT)
            {
                ConnectionGraph conGraph = new ConnectionGraph();
                conGraph.ModelPlcObject = new Connection();
                conGraph.ModelPlcObject.Create(data, offset);

                Connection con = conGraph.Model;
                // The graph end points are taken from the first and last break points of the
                // parsed connection.
                conGraph.StartPoint = con.BreakPoints[0];
                conGraph.EndPoint = con.BreakPoints[con.BreakPoints.Count - 1];

                result = conGraph;
            }
            else if (objectType == SoftPLCObjectType.USER_BLOCK | objectType == SoftPLCObjectType.USER_BLOCK_LIBRARY)
            {
                UserBlockGraphSimple userBlockGraph = new UserBlockGraphSimple();
                userBlockGraph.ModelPlcObject.Create(data, offset);
                // Links the graph contacts to the contacts that Create rebuilt in the model, so
                // the view shows the parsed inputs and outputs.
                userBlockGraph.LinkingGraphContactsToModel();
                result = userBlockGraph;

            }
            else if(objectType == SoftPLCObjectType.REGION)
            {
                RegionGraph regionGraph = new RegionGraph();
                regionGraph.Model.Create(data, offset);
                result = regionGraph;
            }
            else //Standart fb block
            {
                BlockGraph blockGraph;

                // The component manager creates the correct graph type for a standard block, so
                // the model's Create fills a pre-built block of that type.
                blockGraph = componentManager.GetNewStandartBlock(objectType);

                if (blockGraph == null)
                {
                    return null;
                }

                blockGraph.ModelPlcObject.Create(data, offset);
                blockGraph.LinkingGraphContactsToModel();
                result = blockGraph;
            }
            return result;
        }

        /// <summary>
        /// Ищет в списке объект с заданными уровнем и идентификатором.
        /// </summary>
        /// <returns>Null: если в списке нет такого объекта, иначе найденный объект</returns>
        private SoftPLCObjectGraph FindInListPlcObjects(int level, int id, List<SoftPLCObjectGraph> listPlcObjects)
        {
            // Linear search on level and ID; returns the first match, or null when none matches.
            foreach (var item in listPlcObjects)
            {
                if(item.ModelPlcObject.Level == level && item.ModelPlcObject.ID == id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Создает графическое представление области с заданными именем и границами
        /// </summary>
        /// <returns>созданная область</returns>
        public RegionGraph AddRegion(String regionName, Rectangle rect)
        {
            // Only builds the region graph; it is added to the model later through AddFbObject,
            // which assigns its ID.
            return new RegionGraph(regionName, rect.Left, rect.Top, rect.Width, rect.Height);
        }

        /// <summary>
        /// Добавляет графическое представление связи и модель данных в модель
        /// </summary>
        /// <returns>добавленная связь или null, если связь не добавлена</returns>
        public ConnectionGraph AddConnection(int idBlockInput, int idContactBlockInput, int idBlockOutput, int idContactBlockOutput)
        {
            // Blocks are found by model ID, and contacts by their position in the block's Inputs
            // and Outputs lists.
            BlockGraph blockInput = listFBBlocks.Find(Block => Block.ModelPlcObject.ID == idBlockInput);
            BlockGraph blockOutput = listFBBlocks.Find(Block => Block.ModelPlcObject.ID == idBlockOutput);

            ContactGraph inputContact = blockInput.Inputs[idContactBlockInput];
            ContactGraph outputContact = blockOutput.Outputs[idContactBlockOutput];

            // The connection runs from the output contact's top-left corner to the input contact's
            // top-left corner.
            ConnectionGraph connection = new ConnectionGraph(idBlockInput, idContactBlockInput, idBlockOutput, idContactBlockOutput,
                                                new Point(outputContact.Left, outputContact.Top),
                                                new Point(inputContact.Left, inputContact.Top));

            connection.Model.ID = listFBBlocks.Count;
            // AddFbObject with checkIndex true sets the ID to the main-list size, and with
            // addForView false stores the connection only if its model is at level 0.
            if (!AddFbObject(connection, true, false))
                connection = null;

            return connection;
        }

        /// <summary>
        /// Удаляет объект из модели. В слччае удаления блока удаляются также связанные с ним связи.
        /// </summary>
        /// <returns>true:объект был удален,false:объект не был удален</returns>
        public bool RemoveObject(SoftPLCObjectGraph plcObject)
        {
            // This overload raises ChangedListObjects after removal.
            return RemoveObject(plcObject, true);
        }
        /// <summary>
        /// Removes one object and keeps IDs consecutive: every object ID greater than the removed
        /// ID drops by one, as do connection block indexes, and block Z orders above it close the
        /// gap. For example, removing ID 2 from IDs 0..4 turns 3 and 4 into 2 and 3.
        /// </summary>
        public bool RemoveObject(SoftPLCObjectGraph plcObject, bool generateEvents)
        {
            if (plcObject != null)
            {
                // Unsubscribing first stops a removed object from sending change events to this
                // model.
                plcObject.ModelPlcObject.OnSoftPlcObjectChanged -= ModelPlcObject_OnSoftPlcObjectChanged;
                if (plcObject is BlockGraph)
                {
                    // RemoveBlock first removes every connection touching the block, each through
                    // RemoveObject, which also raises events for those connections.
                    RemoveBlock(plcObject as BlockGraph);
                }
                else if (plcObject is ConnectionGraph)
                {
                    RemoveConnection(plcObject as ConnectionGraph);
                }
                else if (plcObject is RegionGraph)
                {
                    // Regions use their own numbering, so only region IDs are shifted, and the
                    // method returns before the main-list removal, the event and the object
                    // renumbering.
                    RemoveRegion(plcObject as RegionGraph);
                    changeIDRegions(plcObject.ModelPlcObject.ID);
                    return true;
                }
                else
                {
                    MessageBox.Show("Ошибка при удалении объекта!");
                    return false;
                }
                listMainPlcObjects.Remove(plcObject);
                if(generateEvents)
                {
                    raiseChangedListObjects();
                }
                // Uses the removed object's ID as the pivot, so IDs of remaining objects are still
                // read after the removal.
                changeIDObjects(plcObject.ModelPlcObject.ID);
                // Only blocks carry a Z order, so connections leave Z orders untouched.
                if(plcObject.ModelPlcObject is Block)
                {
                    changeObjectZOrders((plcObject.ModelPlcObject as Block).ZOrder);
                }
                return true;

            }
            return false;
        }

        /// <summary>
        /// Removes several objects and raises one event at the end; the passed list is changed,
        /// losing each entry as it is removed, and ends empty when every removal succeeds.
        /// </summary>
        public bool RemoveObjects(List<SoftPLCObjectGraph> plcObjects)
        {
            bool resultDelete = true;
            //сначала удаляются связи
            for (int i = 0; i < plcObjects.Count; i++)
            {
                // Connections go first so that deleting a block, which deletes its connections,
                // does not remove a listed connection before the loop reaches it.
                if (plcObjects[i].ModelPlcObject.TypeObjectPLC == SoftPLCObjectType.CONNECT)
                {
                    SoftPLCObjectGraph plcObject = plcObjects[i];
                    resultDelete = RemoveObject(plcObject, false);
                    if (!resultDelete)
                    {
                        break;
                    }
                    plcObjects.Remove(plcObject);
                    // Removing the current item shifts the rest down by one, so the index steps
                    // back to look at the same position again.
                    i--;
                }
            }
            //потом все остальное
            if (resultDelete)
            {
                // The update step i--, i++ leaves i at 0, and each pass removes the handled
                // object, so the loop always takes the first remaining object until the list is
                // empty or a removal fails.
                for (int i = 0; i < plcObjects.Count; i--, i++)
                {
                    SoftPLCObjectGraph plcObject = plcObjects[i];
                    resultDelete = RemoveObject(plcObject, false);
                    if (!resultDelete)
                    {
                        break;
                    }
                    plcObjects.Remove(plcObject);
                }
            }
            raiseChangedListObjects();
            return resultDelete;
        }

        /// <summary>
        /// Looks up the object by model ID rather than by position in the list; an unknown ID gives
        /// null, and RemoveObject then returns false.
        /// </summary>
        public bool RemoveObject(int indexPlcObject)
        {
            SoftPLCObjectGraph plcObject = GetGraphPlcObjectByIndex(indexPlcObject);
            return RemoveObject(plcObject);
        }

        /// <summary>
        /// Each ID is resolved at the moment of its removal, after earlier removals in this loop
        /// have already renumbered higher IDs down by one, and the first failure stops the loop.
        /// </summary>
        public bool RemoveObjects(List<int> indexesPlcObjects)
        {
            bool resultDelete = true;
            for (int i = 0; i < indexesPlcObjects.Count; i++)
            {
                SoftPLCObjectGraph plcObject = GetGraphPlcObjectByIndex(indexesPlcObjects[i]);

                if (!RemoveObject(plcObject))
                {
                    resultDelete = false;
                    break;
                }
            }
            return resultDelete;
        }

        /// <summary>
        /// Определяет количество объектов в модели
        /// </summary>
        public int GetCountObjects()
        {
            return listMainPlcObjects.Count;
        }

        /// <summary>
        /// Определяет количество блоков
        /// </summary>
        public int GetCountBlocks()
        {
            return listFBBlocks.Count;
        }

        public int GetMaxZOrder()
        {
            // Starts at -1, so an empty block list returns -1 and a first block placed at max+1
            // gets 0.
            int maxZOrder = -1;
            foreach (var item in listFBBlocks)
            {
                if (item.Model.ZOrder > maxZOrder)
                    maxZOrder = item.Model.ZOrder;
            }
            return maxZOrder;
        }
        public int GetMinZOrder()
        {
            // Starts from the maximum, which also makes an empty list return -1.
            int minZorder = GetMaxZOrder();
            foreach (var item in listFBBlocks)
            {
                if (item.Model.ZOrder < minZorder)
                {
                    minZorder = item.Model.ZOrder;
                }
            }
            return minZorder;
        }

        /// <summary>
        /// Определяет количество связей
        /// </summary>
        public int GetCountConnections()
        {
            return listConnections.Count;
        }

        public int GetLastIndexObjects()
        {
            // Equals the next free ID only while main-list IDs run consecutively from 0, which the
            // removal renumbering maintains.
            return listMainPlcObjects.Count;
        }

        public int GetIndexForNewRegion()
        {
            // Next region ID under the same consecutive-numbering rule, kept by changeIDRegions.
            return listRegions.Count;
        }

        public SoftPLCObject GetModelObject(int indexObject)
        {
            // The guard treats the index as an ID and compares it with the object count; a
            // negative value passes it, but the lookup then finds nothing and null is returned.
            if (indexObject < this.GetCountObjects())
            {
                SoftPLCObjectGraph plcObject = GetGraphPlcObjectByIndex(indexObject);
                if (plcObject != null)
                    return plcObject.ModelPlcObject;                
            }
            return null;
        }

        public SoftPLCObjectGraph GetGraphPlcObjectByIndex(int plcObjectIndex)
        {
            // Searches by model ID, not by list position, and returns the first match or null.
            return listMainPlcObjects.Find((plcObj) => plcObj.ModelPlcObject.ID == plcObjectIndex);
        }
        public RegionGraph GetRegionByIndex(int regionIndex)
        {
            return listRegions.Find((region) => region.ModelPlcObject.ID == regionIndex);
        }

        public BlockGraph GetBlockByIndex(int blockIndex)
        {
            return listFBBlocks.Find((block) => block.ModelPlcObject.ID == blockIndex);
        }
        public BlockGraph GetBlockByZOrder(int zOrder)
        {
            return listFBBlocks.Find((block) => block.Model.ZOrder == zOrder);
        }

        /// <summary>
        /// Finds an object in a nested model path; the final search looks in the main list for the
        /// given level and ID.
        /// </summary>
        public SoftPLCObjectGraph GetPlcObjectByIndexLevelParentsIDs(int plcObjectID, int levelBlock, int[] parentsIDs)
        {
            List<SoftPLCObjectGraph> list = listMainPlcObjects;
            for (int i = 0; i < levelBlock; i++)
			{
                SoftPLCObjectGraph spog = FindInListPlcObjects(i, parentsIDs[levelBlock - i - 1], list);
			}

            return FindInListPlcObjects(levelBlock, plcObjectID, list);
        }

        #endregion

        #region Работа с файлами
        /// <summary>
        /// Сохраняет модель в указанный файл
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns>true: сохранение выполнено успешно, false:сохранение выполнено не успешно</returns>
        public bool SaveModel(string fileName)
        {
            // Only the main object list is serialized; regions, kept outside it, are not in the
            // stream.
            bool result = false;
            try
            {
                //запись в файл
                FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);

                // BinaryFormatter writes the graph objects together with their models, so
                // LoadModel can read them back with the same formatter.
                BinaryFormatter bf = new BinaryFormatter();

                bf.Serialize(fileStream, this.listMainPlcObjects);

                fileStream.Close();
                result = true;

            }
            catch (Exception error)
            {
                // Errors are logged and shown to the user, and the method returns false instead of
                // throwing.
                Logger.LogException(error);
                MessageBox.Show("Ошибка сохранения: " + error.Message);
            }
            return result;
        }

        public bool SaveModelToJPG(string fileName)
        {
            return false;
        }


        /// <summary>
        /// Читает модель из файла. В процессе чтения расставляются идентификаторы входов и выходов и выполняется связывание с библиотекой блоков.
        /// </summary>
        /// <param name="fileName">имя файла с моделью</param>
        /// <returns>true:загрузка выполнена успешно, false:загрузка выполнена неуспешно</returns>
        public bool LoadModel(string fileName)
        {
            bool result = false;
            try
            {
                // Clearing first means that a failed load still leaves the model empty; ClearAll
                // also raises ChangedListObjects.
                ClearAll();

                //чтение из файла
                FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                BinaryFormatter bf = new BinaryFormatter();
                // FbDocumentBinder controls which types the formatter resolves while reading the
                // stream.
                bf.Binder = new FbDocumentBinder();
                listMainPlcObjects = (List<SoftPLCObjectGraph>)bf.Deserialize(fileStream);
                

                // The derived block, user-block and connection lists are rebuilt from the loaded
                // main list, and every object is subscribed to change events as AddFbObject would
                // do.
                foreach (var item in listMainPlcObjects)
                {
                    item.ModelPlcObject.OnSoftPlcObjectChanged += ModelPlcObject_OnSoftPlcObjectChanged;
                    if (item is BlockGraph)
                    {
                        listFBBlocks.Add(item as BlockGraph);
                        if(item is UserBlockGraphSimple)
                        {
                            UserBlockGraphSimple userBlock = (item as UserBlockGraphSimple);
                            listUserBlocksID.Add(userBlock.Model.SystemID);
                            listUserBlocks.Add(userBlock);
                        }
                    }

                    if (item is ConnectionGraph)
                        listConnections.Add(item as ConnectionGraph);
                }
                fileStream.Close();

                result = true;
            }
            catch (Exception err)
            {
                Logger.LogException(err);
                // Failures are logged and rethrown with the file name, so the method either
                // returns true or throws; it raises no change event of its own after a successful
                // load.
                throw new Exception("Ошибка загрузки файла: " + fileName + ". " + err.Message);
            }
            return result;
        }
        #endregion

        #region Вспомогательные операции
        /// <summary>
        /// Очищает все списки объектов хранилища
        /// </summary>
        public void ClearAll()
        {            
            // Lists are cleared in place, so any caller holding a list returned by the getters
            // sees it empty.
            listFBBlocks.Clear();
            listUserBlocks.Clear();
            listUserBlocksID.Clear();
            listConnections.Clear();
            listMainPlcObjects.Clear();
            listRegions.Clear();

            raiseChangedListObjects();
        }

        /// <summary>
        /// Writes a single contact value as text into a possibly nested block; a null value, or a
        /// target that is not a block, changes nothing.
        /// </summary>
        public void SetContactValue(int blockID, int levelBlock, int[] parentsIDs, IOType contactType, int contactID, object value)
        {
            if (value == null)
                return;

            SoftPLCObjectGraph graph = GetPlcObjectByIndexLevelParentsIDs(blockID, levelBlock, parentsIDs);

            BlockGraph block = null;
            if (graph is BlockGraph)
            {
                block = graph as BlockGraph;
            }
            else
            {
                return;
            }

            // An unknown contact index throws WorkModelException from getContactByBlock instead of
            // being skipped.
            ContactGraph contact = getContactByBlock(block, contactType, contactID);
            if (contact != null)
            {
                contact.ModelContact.Value = value.ToString();
            }

            return;
        }

        /// <summary>
        /// Copies a full set of input and output values onto a block, converting each value to a
        /// string; null lists or a target that is not a block change nothing.
        /// </summary>
        public void SetContactValues(int blockID, int levelBlock, int[] parentsIDs, List<object> valueInputs, List<object> valueOutputs)
        {
            if (valueInputs == null || valueOutputs == null)
                return;

            SoftPLCObjectGraph graph = GetPlcObjectByIndexLevelParentsIDs(blockID, levelBlock, parentsIDs);

            BlockGraph block = null;
            if (graph is BlockGraph)
            {
                block = graph as BlockGraph;
            }
            else
            {
                return ;
            }
            // Values are matched to contacts by position, so the counts must equal the block's
            // contact counts exactly, or nothing is written.
            if (block.Inputs.Count != valueInputs.Count || block.Outputs.Count != valueOutputs.Count)
                return;
            Contact contact = null;
            string newValue;
            for (int i = 0; i < block.Inputs.Count; i++)
            {
                contact = block.Inputs[i].ModelContact;
                newValue = valueInputs[i].ToString();
                // NeedRefreshValue is set only when a value really changes; for example, an input
                // already holding "1" that receives 1 leaves the flag untouched.
                if (!newValue.Equals(contact.Value))
                {
                    block.NeedRefreshValue = true;
                    contact.Value = newValue;
                }
            }

            for (int i = 0; i < block.Outputs.Count; i++)
            {
                contact = block.Outputs[i].ModelContact;
                newValue = valueOutputs[i].ToString();
                if (!newValue.Equals(contact.Value))
                {
                    block.NeedRefreshValue = true;
                    contact.Value = newValue;
                }
            }
            contact = null;
            return;
        }

        /// <summary>
        /// Возвращает список элементов моделей
        /// </summary>
        public List<SoftPLCObjectGraph> GetListPlcObjectsGraph()
        {
            // Returns the live list, so changes made by the caller go directly into the model
            // without renumbering or events.
            return listMainPlcObjects;
        }

        public List<SoftPLCObject> GetShortListPlcObjectsModel()
        {
            // Flat list of the top-level models only; nested user block contents are added by
            // GetFullListPlcObjectsFromList.
            List<SoftPLCObject> result = new List<SoftPLCObject>();
            foreach (SoftPLCObjectGraph plcObjectGraph in this.listMainPlcObjects)
            {
                result.Add(plcObjectGraph.ModelPlcObject);
            }
            return result;
        }

        /// <summary>
        /// Устанавливает список элементов моделей
        /// </summary>
        public void SetListPlcObjects(List<SoftPLCObjectGraph> listPlcObjects)
        {
            // Clearing before replacing empties the old list object, which affects anyone who
            // still holds it.
            this.listMainPlcObjects.Clear();
            this.listMainPlcObjects = listPlcObjects;
            UpdateListsPlcObjects();
            raiseChangedListObjects();
        }

        /// <summary>
        /// Rebuilds the block, user-block and connection lists from the main list; regions are kept
        /// in their own list and are left untouched.
        /// </summary>
        public void UpdateListsPlcObjects()
        {
            listFBBlocks.Clear();
            listConnections.Clear();
            listUserBlocks.Clear();
            listUserBlocksID.Clear();

            foreach (var item in listMainPlcObjects)
            {
                
                if (item is BlockGraph)
                {
                    listFBBlocks.Add(item as BlockGraph);
                    if (item is UserBlockGraphSimple)
                    {
                        UserBlockGraphSimple userBlock = (item as UserBlockGraphSimple);
                        listUserBlocksID.Add(userBlock.Model.SystemID);
                        listUserBlocks.Add(userBlock);
                    }
                }

                if (item is ConnectionGraph)
                    listConnections.Add(item as ConnectionGraph);
            }

            raiseChangedListObjects();
        }

        /// <summary>
        /// Возвращает список поностью
        /// </summary>
        public List<BlockGraph> GetListFbBlocks()
        {
            return this.listFBBlocks;
        }

        public List<RegionGraph> GetListRegions()
        {
            return this.listRegions;
        }

        public List<Region> GetListRegionModels()
        {
            List<Region> result = new List<Region>();
            foreach (RegionGraph regionGraph in listRegions)
            {
                result.Add(regionGraph.Model);
            }
            return result;
        }

        /// <summary>
        /// Replaces the block list alone; the main list and the other derived lists are not changed
        /// to match.
        /// </summary>
        public void SetListFbBlocks(List<BlockGraph> list)
        {
            this.listFBBlocks = list;
        }

        /// <summary>
        /// Возвращает список подсистем
        /// </summary>
        public List<UserBlockGraphSimple> GetListUserBlocks()
        {
            return this.listUserBlocks;
        }

        /// <summary>
        /// Возвращает список связей
        /// </summary>
        public List<ConnectionGraph> GetListConnections()
        {
            return this.listConnections;
        }

        /// <summary>
        /// Returns IN blocks; the condition reduces to StaticAdress || withDynamicInputs, so a
        /// block with a dynamic address is included only when withDynamicInputs is true.
        /// </summary>
        public List<InOutBlock> GetInputs(bool withDynamicInputs)
        {
            List<InOutBlock> resultList = new List<InOutBlock>();
            foreach (BlockGraph fbBlockGraph in this.listFBBlocks)
            {
                if (fbBlockGraph.ModelPlcObject.TypeObjectPLC == SoftPLCObjectType.IN)
                {
                    if (fbBlockGraph.ModelPlcObject is InOutBlock)
                    {
                        InOutBlock input = (InOutBlock)fbBlockGraph.ModelPlcObject;
                            if (input.StaticAdress || (!input.StaticAdress & withDynamicInputs))
                        resultList.Add(fbBlockGraph.ModelPlcObject as InOutBlock);
                    }
                    else
                    {
                        // A block typed IN whose model is not an InOutBlock is reported to the
                        // user and left out of the result.
                        MessageBox.Show("Ошибка! К блоку с типом IN привязана модель блока другого типа!");
                    }                    
                }
            }
            return resultList;
        }

        /// <summary>
        /// Same selection as GetInputs, applied to OUT blocks.
        /// </summary>
        public List<InOutBlock> GetOutputs(bool withDynamicInputs)
        {
            List<InOutBlock> resultList = new List<InOutBlock>();
            foreach (BlockGraph fbBlockGraph in this.listFBBlocks)
            {
                if (fbBlockGraph.ModelPlcObject.TypeObjectPLC == SoftPLCObjectType.OUT)
                {
                    if (fbBlockGraph.ModelPlcObject is InOutBlock)
                    {
                        InOutBlock output = (InOutBlock)fbBlockGraph.ModelPlcObject;
                        if (output.StaticAdress || (!output.StaticAdress & withDynamicInputs))
                            resultList.Add(fbBlockGraph.ModelPlcObject as InOutBlock);
                    }
                    else
                    {
                        MessageBox.Show("Ошибка! К блоку с типом OUT привязана модель блока другого типа!");
                    }                    
                }
            }
            return resultList;
        }

        // Составляем список объектов модели, исходя из данного списка объектов и списка 
        // вложенных объектов ПОЛЬЗОВАТЕЛЬСКИХ блоков, переходящих 
        public List<SoftPLCObject> GetFullListPlcObjectsModel()
        {
            // The main list comes first, expanded with user block contents, and region models are
            // appended after it.
            List<SoftPLCObjectGraph> listPlcObjectsGraph = this.GetListPlcObjectsGraph();

            List<SoftPLCObject> resultObjects = this.GetFullListPlcObjectsFromList(listPlcObjectsGraph);

            List<Region> regions = this.GetListRegionModels();

            resultObjects.AddRange(regions.ConvertAll<SoftPLCObject>(delegate (Region region) { return region; }));

            return resultObjects;
        }

        // Составляем список объектов модели, исходя из данного списка объектов и списка 
        // вложенных объектов ПОЛЬЗОВАТЕЛЬСКИХ блоков, переходящих 
        public List<SoftPLCObject> GetFullListPlcObjectsFromList(List<SoftPLCObjectGraph> shortListPlcObjects)
        {
            List<SoftPLCObject> resultObjects = new List<SoftPLCObject>();
            foreach (SoftPLCObjectGraph plcObjectGraph in shortListPlcObjects)
            {
                resultObjects.Add(plcObjectGraph.ModelPlcObject);

                // Only USER_BLOCK is expanded; USER_BLOCK_LIBRARY models are added without their
                // contents.
                if (plcObjectGraph.ModelPlcObject.TypeObjectPLC.Equals(SoftPLCObjectType.USER_BLOCK))
                {
                    // The contents come from the base user block with the same system ID, selected
                    // for this instance by its ID, level and parent IDs.
                    UserBlockGraphFull userBlockGraph = componentManager.GetBaseUserBlock((plcObjectGraph.ModelPlcObject as UserBlock).SystemID);
                    SoftPLCObject model = plcObjectGraph.ModelPlcObject;
                    List<SoftPLCObjectGraph> subListPlcObjectsGraph = userBlockGraph.getListGraphPlcObjectsForObject(model.ID, model.Level, model.ParentIDs);
                    resultObjects.AddRange(GetFullListPlcObjectsFromList(subListPlcObjectsGraph));
                }
            }
            return resultObjects;
        }

        public void raiseChangedListObjects()
        {
            // The null check avoids a call when no listener is attached.
            if (ChangedListObjects != null)
            {
                ChangedListObjects(this, null);
            }
        }

        /// <summary>
        /// Turns this handler into a view of one user block instance: clears the model, loads that
        /// instance's objects and regions, and records the nesting level and parent path.
        /// </summary>
        public void GetDataFromUserBlockGraphFull(UserBlockGraphFull userBlockGraphFull, int parentID, int parentLevel, int[] parentParentsID)
        {
            this.ClearAll();
            List<SoftPLCObjectGraph> listObjects = userBlockGraphFull.getListGraphPlcObjectsForObject(parentID, parentLevel, parentParentsID);
            foreach (SoftPLCObjectGraph newModelObject in listObjects)
            {
                // checkIndex false keeps the IDs stored in the user block, and addForView true
                // stores objects even though their level is above 0; each call raises
                // ChangedListObjects.
                this.AddFbObject(newModelObject, false, true);
            }

            foreach (RegionGraph regionGraph in userBlockGraphFull.ListRegionGraphs)
            {
                // Regions get new region IDs from AddFbObject even here, since that path ignores
                // checkIndex.
                this.AddFbObject(regionGraph, false, true);
            }

            // The new level is one below the parent; for example, parentLevel 1, parentParentsID
            // {4} and parentID 7 give level 2 and ParentsIDs {4, 7}.
            this.levelModel = parentLevel + 1;
            parentsIDs = new int[levelModel];
            for (int i = 0; i < parentLevel; i++)
            {
                parentsIDs[i] = parentParentsID[i];
            }
            parentsIDs[parentLevel] = parentID;
        }

        #endregion
        #region Вспомогательные функции

        /// <summary>
        /// Resolves a block by model ID before the contact lookup, so a missing block is reported
        /// by getContactByBlock.
        /// </summary>
        private ContactGraph getContactByIndex(int blockID, IOType contactType, int contactID)
        {
            BlockGraph block = GetBlockByIndex(blockID);
            return getContactByBlock(block, contactType, contactID);
        }
        /// <summary>
        /// Returns the contact at the given position; a null block shows a message and returns
        /// null, an index past the end throws WorkModelException, and a type other than Input or
        /// Output returns null.
        /// </summary>
        private ContactGraph getContactByBlock(BlockGraph block, IOType contactType, int contactID)
        {
            if(block == null)
            {
                MessageBox.Show("Ошибка!", "Блок не найден!");
                return null;
            }
            ContactGraph result = null;
            if (contactType == IOType.Input)
            {
                if (block.Inputs.Count <= contactID)
                    throw new WorkModelException("У блока не найден вход с индексом " + contactID.ToString() + "!");

                result = block.Inputs[contactID];
            }
            else if (contactType == IOType.Output)
            {
                if (block.Outputs.Count <= contactID)
                    throw new WorkModelException("У блока не найден выход с индексом " + contactID.ToString() + "!");

                result = block.Outputs[contactID];
            }
            return result;
        }

        /// <summary>
        /// Clears the connected flag on the target input contact, then recomputes the source output
        /// flag before dropping the connection from the connection list.
        /// </summary>
        private void RemoveConnection(ConnectionGraph connection)
        {
            BlockGraph block = GetBlockByIndex(connection.Model.InputBlockIndex);
            if (block != null && block.Inputs.Count > connection.Model.InputContactIndex)
            {
                block.Inputs[connection.Model.InputContactIndex].ModelContact.IsConnect = false;
            }
            // The output flag is recomputed instead of simply cleared, since an output can feed
            // several connections.
            CheckOutputBlockContactConnect(connection);

            this.listConnections.Remove(connection);
        }

        /// <summary>
        /// Sets the output contact's IsConnect to true only if another connection leaves the same
        /// block from the contact whose ContactID matches this connection's output index.
        /// </summary>
        public void CheckOutputBlockContactConnect(ConnectionGraph connection)
        {
            BlockGraph block = GetBlockByIndex(connection.Model.OutputBlockIndex);
            if (block == null)
                return;
            bool isConnectNeed = false;
            foreach (var listConnection in this.listConnections)
            {
                // The connection being checked is skipped, so calling this before or after
                // removing it from the list gives the same result.
                if (listConnection == connection)
                    continue;
                if (block.Model.ID == listConnection.Model.OutputBlockIndex
                    && block.Outputs.Count > connection.Model.OutputContactIndex
                    && block.Outputs[connection.Model.OutputContactIndex].ModelContact.ContactID == listConnection.Model.OutputContactIndex)
                {
                    isConnectNeed = true;
                    break;
                }
            }
            if (block.Outputs.Count > connection.Model.OutputContactIndex)
            {
                block.Outputs[connection.Model.OutputContactIndex].ModelContact.IsConnect = isConnectNeed;
            }
        }

        /// <summary>
        /// Deselects the region before dropping it so that it does not stay marked as selected.
        /// </summary>
        private void RemoveRegion(RegionGraph region)
        {
            region.Selected = false;
            this.listRegions.Remove(region);
        }

        private void RemoveBlock(BlockGraph block)
        {
            // model.ID is read again on each pass because every connection removal renumbers IDs,
            // shifting both this block's ID and the block indexes stored in connections by the
            // same amount.
            Block model = block.Model;

            for (int i = 0; i < this.listConnections.Count; i++)
            {
                Connection connection = listConnections[i].Model;
                if (connection.InputBlockIndex == model.ID || connection.OutputBlockIndex == model.ID)
                {
                    RemoveObject(listConnections[i]);
                    // RemoveObject takes the connection out of listConnections, so the index steps
                    // back to recheck the item that moved into its place.
                    i--;
                }
            }
            listFBBlocks.Remove(block);
            if(block is UserBlockGraphSimple)
            {
                UserBlockGraphSimple userBlock = block as UserBlockGraphSimple;
                this.listUserBlocks.Remove(userBlock);
                listUserBlocksID.Remove((userBlock.Model.SystemID));
            }
            
        }

        /// <summary>
        /// Closes the gap left by a removed block's Z order; for example, removing Z order 1 from
        /// 0..3 turns 2 and 3 into 1 and 2.
        /// </summary>
        private void changeObjectZOrders(int zOrder)
        {
            for (int i = 0; i < this.listFBBlocks.Count; i++)
            {
                if (listFBBlocks[i].Model.ZOrder > zOrder)
                {
                    listFBBlocks[i].Model.ZOrder--;
                }
            }
        }

        private void changeIDRegions(int index)
        {
            for (int i = 0; i < this.listRegions.Count; i++)
            {
                if (listRegions[i].ModelPlcObject.ID > index)
                {
                    listRegions[i].ModelPlcObject.ID--;
                }
            }
        }

        /// <summary>
        /// Shifts every object ID above the removed one down by one, and updates connection block
        /// indexes the same way so connections still point at the same blocks.
        /// </summary>
        private void changeIDObjects(int index)
        {
            for (int i = 0; i < this.listMainPlcObjects.Count; i++)
            {
                if (listMainPlcObjects[i].ModelPlcObject.ID > index)
                {
                    listMainPlcObjects[i].ModelPlcObject.ID--;
                }
            }

            for (int i = 0; i < this.listConnections.Count; i++)
            {
                Connection connection = listConnections[i].Model;
                if (connection.InputBlockIndex > index)
                {
                    connection.InputBlockIndex--;
                }
                if (connection.OutputBlockIndex > index)
                {
                    connection.OutputBlockIndex--;
                }
            }
        }

        /// <summary>
        /// Before an input contact is removed, connections into this block from higher input
        /// positions are moved down by one; for example, removing input 1 makes a connection on
        /// input 3 point to input 2.
        /// </summary>
        public void RemoveContactBlock(BlockGraph blockGraph, IOType contactType, int contactID)
        {
            int blockIndex = blockGraph.Model.ID;
            if (contactType == IOType.Input)
            {
                foreach (ConnectionGraph connectionGraph in listConnections)
                {
                    if (connectionGraph.Model.InputBlockIndex == blockIndex)
                    {
                        if (connectionGraph.Model.InputContactIndex > contactID)
                            connectionGraph.Model.InputContactIndex--;
                    }
                }
            }
            blockGraph.RemoveContactGraphAndModel(contactType, contactID);
        }

        /// <summary>
        /// Заменяет заданный блок пользовательского блока в модели. 
        /// </summary>
        /// <param name="replacedUBSystemID">Системный идентификатор заменяемого блока</param>
        /// <param name="newUserBlock">Новый пользовательский блок с которым выполняется замена</param>
        /// <returns></returns>
        public bool ReplaceUserBlockInListBlocks(UInt64 replacedUBSystemID, UserBlockGraphFull newUserBlock)
        {
            // Replaces every user block in the main list whose system ID matches with a deep copy
            // of the new block's main block, keeping the old block's name, ID, position and Z
            // order; returns true if at least one was replaced.
            bool result = false;
            //Ищем заменяемый блок
            List<SoftPLCObjectGraph> tempMainPlcObjects = this.listMainPlcObjects;

            for (int i = 0; i < tempMainPlcObjects.Count; i++)
            {
                if (tempMainPlcObjects[i] is UserBlockGraphSimple)
                {
                    UserBlockGraphSimple replacedUserBlockGraph = tempMainPlcObjects[i] as UserBlockGraphSimple;

                    if (replacedUserBlockGraph.Model.SystemID.Equals(replacedUBSystemID) )
                    {
                        //глубокое клонирование
                        UserBlockGraphSimple newUserBlockSimple = (UserBlockGraphSimple)FBComponentsCommon.DeepClone(newUserBlock.MainBlock);

                        //Перевод в simple
                        newUserBlockSimple.Model.TypeObjectPLC = SoftPLCObjectType.USER_BLOCK;
                        //Передача свойств заменяемого блока новому блоку
                        newUserBlockSimple.Model.Name = replacedUserBlockGraph.Model.Name;
                        newUserBlockSimple.Model.ID = replacedUserBlockGraph.Model.ID;
                        newUserBlockSimple.Model.XBlock = replacedUserBlockGraph.Model.XBlock;
                        newUserBlockSimple.Model.YBlock = replacedUserBlockGraph.Model.YBlock;
                        newUserBlockSimple.Model.ZOrder = replacedUserBlockGraph.Model.ZOrder;
                        newUserBlockSimple.Selected = false;

                        // Only the main list slot is replaced; the block and user-block lists keep
                        // the old object until UpdateListsPlcObjects rebuilds them.
                        tempMainPlcObjects[i] = newUserBlockSimple;
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Проверяет, нет ли во всех объектах списка одинаковых идентификаторов
        /// </summary>
        /// <returns>true: если не нечего нет</returns>
        public bool VerifyModelByDublicateIDs()
        {
            // Compares every pair of distinct objects by model ID, and returns false as soon as
            // two share an ID; the cost grows with the square of the object count.
            foreach (var one_fw in listMainPlcObjects)
            {
                foreach (var two_fw in listMainPlcObjects)
                {
                    if(one_fw != two_fw)
                    {
                        if(one_fw.ModelPlcObject.ID.Equals(two_fw.ModelPlcObject.ID))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Заменяет идентификаторы объектов модели на порядковые номера согласно их местоположению в списке listMainPlcObjects. 
        /// Исправляет связи между объектами
        /// </summary>
        /// <returns>true: если удалось исправить, false: что-то пошло не так</returns>
        public bool FixIDsObjects()
        {
            // Renumbers all objects by their list position in two phases: first it records, for
            // each non-connection object, the connections attached to it and the position that
            // will become its ID, then it rewrites IDs and connection indexes.
            List<InfoForConnectionBlockIDsChange> infoForConnectionBlocksIDsChange = new List<InfoForConnectionBlockIDsChange>();
            for (int i = 0; i < listMainPlcObjects.Count; i++)
            {
                SoftPLCObjectGraph objGraph = listMainPlcObjects[i];
                if (objGraph.ModelPlcObject.TypeObjectPLC != SoftPLCObjectType.CONNECT)
                {
                    // Connections are collected while the old IDs are still in place, since
                    // GetBlockConnections matches by ID and would match the wrong blocks once some
                    // IDs had been rewritten.
                    foreach (var connection in GetBlockConnections(objGraph.ModelPlcObject.ID))
                    {
                        InfoForConnectionBlockIDsChange info = null;
                        if (connection.InputBlockIndex == objGraph.ModelPlcObject.ID)
                        {
                            // For example, an object at position 2 whose ID was 5 records that
                            // connections with input block index 5 should be given 2.
                            info = new InfoForConnectionBlockIDsChange(connection, IOType.Input, objGraph.ModelPlcObject.ID, i);
                        }
                        else if (connection.OutputBlockIndex == objGraph.ModelPlcObject.ID)
                        {
                            info = new InfoForConnectionBlockIDsChange(connection, IOType.Output, objGraph.ModelPlcObject.ID, i);
                        }
                        else
                        {
                            MessageBox.Show("Возможно, ошибка с исправлением идентификаторов. Обратитесь к разработчику");
                        }
                        infoForConnectionBlocksIDsChange.Add(info);
                    }
                }
                objGraph.ModelPlcObject.ID = i;
            }

            // Меняем ID связей
            foreach (var info in infoForConnectionBlocksIDsChange)
            {
                if (info.in_out == IOType.Input)
                {
                    info.connection.InputBlockIndex = info.new_ID;
                }
                else if (info.in_out == IOType.Output)
                {
                    info.connection.OutputBlockIndex = info.new_ID;
                }
            }
            this.raiseChangedListObjects();
            return true;
        }

        public ModelSorterStatistics SortModelObjects()
        {
            // Sorting is handled by ModelSorterService, which is initialised with this model and
            // returns its statistics.
            ModelSorterService modelSorterService = new ModelSorterService();
            modelSorterService.Init(this);
            return modelSorterService.SortModelObjects();
        }

        public List<Connection> GetBlockConnections(int blockId)
        {
            // Returns connection models whose input or output block index equals the given ID; a
            // connection that touches the block at both ends is listed once.
            List<Connection> result = new List<Connection>();
            for (int i = 0; i < this.listConnections.Count; i++)
            {
                Connection currentConnection = listConnections[i].Model;
                if (currentConnection.InputBlockIndex == blockId ||
                    currentConnection.OutputBlockIndex == blockId)
                {
                    result.Add(currentConnection);
                }
            }
            return result;
        }

        public void SetVariableStore(VariableStore variableStore)
        {
            this.variableStore = variableStore;
        }

        /// <summary>
        /// Recomputes every contact's connected flag: all flags are cleared first, then set for
        /// each contact that some connection uses.
        /// </summary>
        public void SetBlockContactsIsConnect()
        {
            foreach (var item in listFBBlocks)
            {
                foreach (var contact in item.Inputs)
                {
                    contact.ModelContact.IsConnect = false;
                }
                foreach (var contact in item.Outputs)
                {
                    contact.ModelContact.IsConnect = false;
                }
            }

            foreach (var item in listConnections)
            {
                var block_1 = GetBlockByIndex(item.Model.InputBlockIndex);
                var block_2 = GetBlockByIndex(item.Model.OutputBlockIndex);
                if (block_1 != null)
                {
                    // Contacts are taken from the block model by the positions stored in the
                    // connection.
                    var contact = block_1.Model.Inputs[item.Model.InputContactIndex];
                    if (contact != null)
                    {
                        contact.IsConnect = true;
                    }
                }                
                if (block_2 != null)
                {
                    var contact = block_2.Model.Outputs[item.Model.OutputContactIndex];
                    if (contact != null)
                    {
                        contact.IsConnect = true;
                    }
                }
            }
        }

        /// <summary>
        /// Showing free contacts makes every contact visible; hiding them hides only unconnected
        /// contacts, and connected ones keep their current visibility.
        /// </summary>
        public void SetVisibleAllFreeContactsUserBlock(UserBlock userBlock, bool visibleFreeContacts)
        {
            foreach (ContactUserBlock item in userBlock.Inputs)
            {
                if (visibleFreeContacts)
                {
                    item.IsShow = true;
                }
                else if(!item.IsConnect)
                {
                    item.IsShow = false;
                }
            }
            foreach (ContactUserBlock item in userBlock.Outputs)
            {
                if (visibleFreeContacts)
                {
                    item.IsShow = true;
                }
                else if(!item.IsConnect)
                {
                    item.IsShow = false;
                }
            }
        }
        #endregion
    }
}
