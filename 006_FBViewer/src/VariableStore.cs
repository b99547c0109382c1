using System;
using System.Collections.Generic;
using System.Linq;
using FBComponents;
using System.Xml;
using System.Windows.Forms;

namespace FBViewer
{
    /// <summary>
    /// Хранилище переменных ПЛК библиотеки/схемы
    /// </summary>
    [Serializable]
    public class VariableStore
    {
        /// <summary>
        /// Список переменных ПЛК
        /// </summary>
        private List<IoVar> listVariables = new List<IoVar>();
        public List<IoVar> ListVariables { get { return this.listVariables; } set { this.listVariables = value; } }


        /// <summary>
        /// Привязки переменных с блоками
        /// </summary>
        private Dictionary<ulong, List<InOutBlock>> var_block;

        /// <summary>
        /// Привязки переменных с блоками
        /// </summary>
        public Dictionary<ulong, List<InOutBlock>> Bind_VarToBlocks { get { return this.var_block; } set { this.var_block = value; } }

        /// <summary>
        /// Конструктор
        /// </summary>
        public VariableStore()
        {
            #region Привязки
            // The binding map is keyed by variable Id. Ids must therefore stay stable while blocks
            // are bound, or lookups miss the existing binding list.
            var_block = new Dictionary<ulong, List<InOutBlock>>();
            #endregion Привязки

            #region Test vars
            IoVar v1 = new IoVar();
            v1.Name = "I0.0";
            v1.Description = "111111111111111111111111";
            v1.TypeValue = TypeValue.Bool;
            v1.Address = 107400;
            v1.BitIndex = 5;
            v1.Kind = IoKind.CommonPlcMemory;
            v1.VarConfig = VarKind.CNC_Var;

            IoVar v2 = new IoVar();
            v2.Name = "Q5.4";
            v2.Description = "2222222222222222222222222";
            v2.TypeValue = TypeValue.Digital;
            v2.Address = 276500;
            v2.BitIndex = 3;
            v2.Kind = IoKind.CommonPlcMemory;
            v2.VarConfig = VarKind.Hardware;

            IoVar v3 = new IoVar();
            v3.Name = "Channel";
            v3.Description = "qwewrt";
            v3.TypeValue = TypeValue.Digital;
            v3.Address = 100500;
            v3.BitIndex = 5;
            v3.Kind = IoKind.CommonPlcMemory;
            v3.VarConfig = VarKind.CNC_Var;


            // The built-in sample variables get fresh Ids from FbViewerCommon.NextUInt64. The
            // pauses between additions space out those calls.
            AddVar(v1, false,true);
            System.Threading.Thread.Sleep(100);
            AddVar(v2, false, true);
            System.Threading.Thread.Sleep(100);
            AddVar(v3, false, true);
            #endregion test vars
        }


        /// <summary>
        /// Добавление новой переменной по умолчанию
        /// </summary>
        /// <returns></returns>
        public IoVar AddNewDefaultVar()
        {
            IoVar newVar = new IoVar();
            newVar.ReadOnly = false;
            newVar.TypeValue = default(TypeValue);
            AddVar(newVar, false, true);
            return newVar;
        }

        /// <summary>
        /// Добавление новой переменной
        /// </summary>
        /// <param name="ioVar"></param>
        public bool AddVar(IoVar ioVar, bool checkExist, bool generateNewId)
        {
            if (ioVar != null)
            {
                    // When checkExist is false the duplicate test is skipped entirely, so loading
                    // from XML can add clashing names or addresses.
                    if (!checkExist || checkExist && !VarAlreadyExist(ioVar))
                    {
                        // With generateNewId false the caller keeps the Id it already has, as when
                        // restoring saved variables whose Ids the bindings depend on.
                        if (generateNewId)ioVar.Id = FbViewerCommon.NextUInt64(); 
                        listVariables.Add(ioVar);
                        return true;
                    }
                    else { return false; }
                
            }
            else { MessageBox.Show("Ошибка добавления переменной: ioVar = Null"); return false; }
        }

        public void AddVarFromIoBlock(InOutBlock ioBlock)
        {
            // A block that is already bound is rejected here too, with the same null-message as a
            // null block.
            if (ioBlock!=null && !ioBlock.BindToVar)
            {
                IoVar ioVar = new IoVar();
                ioVar.Name = ioBlock.Name;
                ioVar.Description = ioBlock.Description;
                ioVar.TypeValue = ioBlock.TypeValue;
                ioVar.Address = Convert.ToInt32( ioBlock.Address);
                ioVar.BitIndex = Convert.ToInt32(ioBlock.BitIndex);
                ioVar.Kind = ioBlock.Kind;
                // Duplicate checking is on, so a block matching an existing name or
                // type/address/bit is silently not added.
                AddVar(ioVar, true, true);
            }
            else { MessageBox.Show("Ошибка добавления переменной: ioBlock = Null"); return; }
        }

        /// <summary>
        /// Проверка переменной на совпадение с переменными из списка
        /// </summary>
        /// <param name="io_var"></param>
        /// <returns></returns>
        public bool VarAlreadyExist(IoVar io_var)
        {
            foreach (IoVar var in this.listVariables)
            {
                // Two variables count as the same when the names are equal, or when type, byte
                // address and bit index all match. Same name with a different address is still a
                // duplicate.
                if (io_var.Name.Equals(var.Name)
                    || (io_var.TypeValue.Equals(var.TypeValue)
                    && io_var.Address.Equals(var.Address)
                    && io_var.BitIndex.Equals(var.BitIndex)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Поиск переменной по ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IoVar GetIoVarByID(int id)
        {
            foreach (IoVar v in this.listVariables)
            {
                // The int argument is cast to ulong, so a negative id becomes a very large value
                // and finds nothing.
                if (v.Id.Equals((ulong)id)) return v;
            }
            return null;
        }

        /// <summary>
        /// Получить новый ID переменной
        /// </summary>
        /// <returns></returns>
        public int GetNewID()
        {
            // This is the current list count, not a value tied to the Ids assigned by AddVar.
            return this.listVariables.Count;
        }

        /// <summary>
        /// Поиск переменной по имени
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public IoVar GetIoVarByName(string name)
        {
            foreach (IoVar iovar in listVariables)
            {
                if (iovar.Name.Equals(name))
                    return iovar;
            }

            return null;
        }

        #region Control modifications vars
        /// <summary>
        /// Установка привязки блока к переменной
        /// </summary>
        /// <param name="block"></param>
        /// <param name="ioVar"></param>
        public void BindBlockToVar(InOutBlock block, IoVar ioVar)
        {
            List<InOutBlock> blocksBindedByVar = new List<InOutBlock>();
            //сначала разорвать все существующие привязки для данного блока
            if (block.BindToVar)
            {
                // A block holds at most one binding, so any previous one is dropped first to keep
                // it out of two variables' lists.
                UnbindBlockFromVar(block);
            }
            //поиск привязок переменной
            if (var_block.TryGetValue(ioVar.Id, out blocksBindedByVar))
            {
                // Contains keeps a block from being listed twice under the same variable.
                if (!blocksBindedByVar.Contains(block)) blocksBindedByVar.Add(block); //если существуют - добавить к ним данный блок
            }
            else //старых связей нет - создаём новую запись
            {
                blocksBindedByVar = new List<InOutBlock>();
                blocksBindedByVar.Add(block);
                var_block.Add(ioVar.Id, blocksBindedByVar);
            }
            // The block takes over the variable's data only after it has been registered in the
            // map.
            UpdateBlockByVar(block, ioVar);
        }

        /// <summary>
        /// Разрыв привязки блока к переменной
        /// </summary>
        /// <param name="block"></param>
        public void UnbindBlockFromVar(InOutBlock block)
        {
            List<InOutBlock> blocksBindedByVar = new List<InOutBlock>();
            //найти переменную
            IoVar ioVar = null;
            if (block.BindToVar)
            {
                // The bound variable is found by the block name minus its first character. This
                // relies on UpdateBlockByVar naming bound blocks "@" + variable name, so renaming
                // the variable without updating its blocks breaks the lookup.
                string varName = block.Name.Remove(0, 1);
                ioVar = GetIoVarByName(varName);
            }
            // If no variable has that name, the block keeps its bind flag and stays in any map
            // list.
            if (ioVar == null) return;
            //поиск привязок переменной
            if (var_block.TryGetValue(ioVar.Id, out blocksBindedByVar))
            {
                if (blocksBindedByVar.Contains(block)) blocksBindedByVar.Remove(block); //если существуют - удалить привязку к данной переменной
            }
            // The bind flag is cleared even when the block was not found in the variable's list.
            block.SetBind(false);
        }

        public void UnbindAllBlocksByVar(IoVar ioVar)
        {
            List<InOutBlock> blocksBindedByVar = new List<InOutBlock>();
            //поиск привязок переменной
            if (var_block.TryGetValue(ioVar.Id, out blocksBindedByVar))
            {
                foreach (InOutBlock block in blocksBindedByVar)
                {
                    block.SetBind(false);
                }
                // The entry is removed after the loop, because removing it inside the foreach
                // would invalidate the enumeration.
                var_block.Remove(ioVar.Id);
            }
        }

        /// <summary>
        /// Обновить данные всех блоков, привязанных к данной переменной
        /// </summary>
        /// <param name="ioVar"></param>
        public void UpdateBlocksByVar(IoVar ioVar)
        {
            List<InOutBlock> blocksBindedByVar = new List<InOutBlock>();
            if (var_block.TryGetValue(ioVar.Id, out blocksBindedByVar))
            {
                foreach (InOutBlock block in blocksBindedByVar)
                {
                    UpdateBlockByVar(block, ioVar);
                }
            }
        }

        /// <summary>
        /// Обновить данные конкретного блока по данным его переменной
        /// </summary>
        /// <param name="block"></param>
        /// <param name="ioVar"></param>
        public void UpdateBlockByVar(InOutBlock block, IoVar ioVar)
        {
            // Binding is dropped around SetParams and then restored. Kind is always set to CommonPlcMemory
            // regardless of the variable's Kind, and Address and BitIndex are cast to uint, so
            // negative values wrap.
            block.SetBind(false);
            block.SetParams("@" + ioVar.Name, ioVar.Description, ioVar.TypeValue, IoKind.CommonPlcMemory,
            (uint)ioVar.Address, (uint)ioVar.BitIndex);
            block.SetBind(true);
        }

        /// <summary>
        /// Удаление переменной
        /// </summary>
        /// <param name="ioVar"></param>
        public void RemoveVar(IoVar ioVar)
        {
            // Blocks are unbound before the variable leaves the list, so no block keeps a bind
            // flag pointing to a missing name.
            List<InOutBlock> blocksBindedByVar = new List<InOutBlock>();
            if (var_block.TryGetValue(ioVar.Id, out blocksBindedByVar))
            {
                foreach (InOutBlock block in blocksBindedByVar)
                {
                    block.SetBind(false);
                }
                //удалить запись о блоках данной переменной
                var_block.Remove(ioVar.Id);
            }
            //удалить переменную из хранилища
            listVariables.Remove(ioVar);
        }
        #endregion Control modifications vars

        #region Save&Load
        /// <summary>
        /// Создание текстового представления
        /// </summary>
        /// <returns></returns>
        public XmlNode GetXmlNode(XmlDocument document, XmlNode parentNode)
        {
            //создать корневой элемент
            XmlNode root = document.CreateElement("Variables");
            //добавить к корневому элементу документа
            document.DocumentElement.AppendChild(root);
            foreach (IoVar io_var in this.ListVariables)
            {
                // Each variable is first appended under DocumentElement by passing the document as
                // parent, then moved here. AppendChild relocates a node that already has a parent.
                root.AppendChild(io_var.GetXmlNode(document, document));
            }

            return root;
        }

        /// <summary>
        /// Установка параметров из конфигурации, заданной текстовым узлом
        /// </summary>
        /// <param name="xn"></param>
        public void SetFromXmlNode(XmlNode xn)
        {
            //очистить хранилище переменных
            listVariables.Clear();
            //очистить привязки
            var_block.Clear();

            // Clearing the map drops all bindings, and blocks keep their bind flags. Loaded
            // variables keep their saved Ids without duplicate checks, and only PlcVar children
            // are read.
            for (int i = 0; i < xn.ChildNodes.Count; i++)
            {
                if (xn.ChildNodes[i].Name.Equals("PlcVar"))
                {
                    XmlNode xnVar = xn.ChildNodes[i];
                    IoVar ioVar = new IoVar();
                    ioVar.Create(xnVar);
                    AddVar(ioVar, false, false);
                }
            }
        }

        #endregion Save&Load
    }
}
