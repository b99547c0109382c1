/*
 * Holds a library user block definition: a main block, its inner graphic objects with their model
 * objects, and its regions. From these it produces deep-cloned copies re-linked to a parent
 * hierarchy, XML output, and a total byte size. The model list mirrors the graphic list only after
 * UpdateListsPlcObjects runs, so call it after the graphic list changes and before GetXmlNode or
 * GetFullSize.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace FBComponents
{
    [Serializable]
    public class UserBlockGraphFull
    {
        #region Private members
        /// <summary>
        /// Its model type is set to USER_BLOCK_LIBRARY by the constructor.
        /// </summary>
        private UserBlockGraphSimple mainBlock;

        List<SoftPLCObjectGraph> listGraphPlcObjects = new List<SoftPLCObjectGraph>();
        /// <summary>
        /// Rebuilt from listGraphPlcObjects by UpdateListsPlcObjects and not kept in sync
        /// automatically.
        /// </summary>
        List<SoftPLCObject> listModelPlcObjects = new List<SoftPLCObject>();
        /// <summary>
        /// -1 by default; only stored here.
        /// </summary>
        private int indexForShowInMenu = - 1;

        /// <summary>
        /// Kept apart from the graphic list. getListGraphPlcObjectsForObject clones them separately
        /// and GetFullSize adds their size.
        /// </summary>
        private List<RegionGraph> listRegionGraphs = new List<RegionGraph>();
        #endregion


        #region Public Methods

        public UserBlockGraphFull()
        {
            mainBlock = new UserBlockGraphSimple();
            mainBlock.Model.TypeObjectPLC = SoftPLCObjectType.USER_BLOCK_LIBRARY;
        }

        public UserBlockGraphSimple MainBlock
        {
            get { return mainBlock; }
            set { mainBlock = value; }
        }
        /// <summary>
        /// Reads and writes the main block model's ID.
        /// </summary>
        public ulong SystemID
        {
            get
            {
                return mainBlock.Model.SystemID;
            }
            set
            {
                mainBlock.Model.SystemID = value;
            }
        }
                
        public List<SoftPLCObjectGraph> ListGraphPlcObjects
        {
            get { return listGraphPlcObjects; }
            set { listGraphPlcObjects = value; }
        }

        public List<SoftPLCObject> ListModelPlcObjects
        {
            get { return listModelPlcObjects; }
            set { listModelPlcObjects = value; }
        }
        
        /// <summary>
        /// Deep-clones the definition so each placed copy owns its own objects. It then stamps each
        /// object with its nesting level and ancestor chain. For example, with parentLevel 2,
        /// ancestors {7, 12} and parentID 30, each object gets Level 3 and ParentIDs {7, 12, 30}.
        /// parentParentsID needs at least parentLevel entries, and each ParentIDs array needs at
        /// least parentLevel + 1.
        /// </summary>
        public List<SoftPLCObjectGraph> getListGraphPlcObjectsForObject(int parentID, int parentLevel, int[] parentParentsID)
        {
            List<SoftPLCObjectGraph> resultList = (List<SoftPLCObjectGraph>)FBComponentsCommon.DeepClone(listGraphPlcObjects);

            // Сформировать полные родительский ссылки для объекта в пользовательском блоке
            foreach (SoftPLCObjectGraph graph in resultList)
            {
                graph.ModelPlcObject.Level = parentLevel + 1;

                for (int i = 0; i < parentLevel; i++)
                {
                    graph.ModelPlcObject.ParentIDs[i] = parentParentsID[i];
                }

                graph.ModelPlcObject.ParentIDs[graph.ModelPlcObject.Level - 1] = parentID;

                // Если в пользовательском объекте есть еще пользовательские блоки, обновить у них уровень вложенности
                if (graph is UserBlockGraphSimple)
                {
                    UserBlockGraphSimple userBlock = graph as UserBlockGraphSimple;
                    // Contacts of a nested user block get a level one deeper than the block
                    // itself. Each contact model must be a ContactUserBlock, or the as-cast gives
                    // null and the assignment throws.
                    foreach (ContactGraph ConG in userBlock.Inputs)
                    {
                        (ConG.ModelContact as ContactUserBlock).LevelBlock = graph.ModelPlcObject.Level + 1;
                    }
                    foreach (ContactGraph ConG in userBlock.Outputs)
                    {
                        (ConG.ModelContact as ContactUserBlock).LevelBlock = graph.ModelPlcObject.Level + 1;
                    }
                }
            }

            // И все области
            List<SoftPLCObjectGraph> listGraphsRegions = (List<SoftPLCObjectGraph>)FBComponentsCommon.DeepClone(listRegionGraphs.ConvertAll<SoftPLCObjectGraph>((region) => region));
            // Regions are upcast so DeepClone gets a base-typed list. They only get a Level, not
            // ParentIDs.
            foreach (SoftPLCObjectGraph graph in listGraphsRegions)
            {
                graph.ModelPlcObject.Level = parentLevel + 1;
            }

            // Regions come after the other objects in the returned list.
            resultList.AddRange(listGraphsRegions);

            return resultList;
        }
        #endregion

        /// <summary>
        /// Builds a UserBlockGraphFull element holding the main block's model and a
        /// UserBlockGraphObjects element.
        /// </summary>
        public XmlNode GetXmlNode(XmlDocument document, XmlNode parentNode)
        {
            // Маркер пользовательского блока
            XmlNode _userBlockNode = document.CreateElement("UserBlockGraphFull");

            // When the parent is the document itself, the element goes under its root, so the
            // document must already have a DocumentElement.
            if (parentNode is XmlDocument)
                (parentNode as XmlDocument).DocumentElement.AppendChild(_userBlockNode);
            else
                parentNode.AppendChild(_userBlockNode);

            // Запись главного блока
            XmlNode _mainBlockNode = MainBlock.Model.GetXmlNode(document, parentNode);
            // AppendChild moves the node if the model's GetXmlNode had already placed it under
            // parentNode.
            _userBlockNode.AppendChild(_mainBlockNode);

            // Запись дочерних объектов
            XmlNode _childsNode = document.CreateElement("UserBlockGraphObjects");
            _userBlockNode.AppendChild(_childsNode);

            foreach (SoftPLCObject plcObject in this.listModelPlcObjects)
            {
                // Return values are ignored, so children reach the XML only through what their own
                // GetXmlNode adds to _childsNode.
                plcObject.GetXmlNode(document, _childsNode);
            }

            return _userBlockNode;
        }

        /// <summary>
        /// Adds delta once per object as a per-item overhead. For example, a main block of 20,
        /// objects of 10 and 15, a region of 8 and delta 4 give 24 + 14 + 19 + 12 = 69.
        /// </summary>
        public int GetFullSize(int delta)
        {
            int size = mainBlock.ModelPlcObject.GetSize() + delta;

            foreach (SoftPLCObject plcObject in this.listModelPlcObjects)
            {
                size += plcObject.GetSize() + delta;
            }

            foreach (RegionGraph regionGraph in listRegionGraphs)
            {
                size += regionGraph.Model.GetSize() + delta;
            }

            return size;
        }

        public void UpdateListsPlcObjects()
        {
            // Clears first, so repeated calls do not duplicate entries; order follows
            // listGraphPlcObjects.
            listModelPlcObjects.Clear();

            foreach(SoftPLCObjectGraph graph in listGraphPlcObjects)
            {
                listModelPlcObjects.Add(graph.ModelPlcObject);
            }
        }

        public int IndexForShowInMenu
        {
            get { return indexForShowInMenu; }
            set { indexForShowInMenu = value; }
        }

        public List<RegionGraph> ListRegionGraphs
        {
            get { return listRegionGraphs; }
            set { listRegionGraphs = value; }
        }
    }
}
