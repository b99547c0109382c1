/*
 * Block graph over an InOutBlock model that adds or removes an Adr input contact when the block's
 * StaticAdress flag changes.
 */
using System;
using System.Collections.Generic;
using Common;
using System.Xml.Serialization;
using EvvaVo;
using SoftPlcCommonData;

namespace FBComponents
{
    [Serializable]
    public class InOutBlockGraph : BlockGraph
    {
        #region Свойства
        public InOutBlock inOutBlock
        {
            get { return this.Model as InOutBlock; }
        }
        #endregion

        #region Конструкторы
        public InOutBlockGraph() : base() { }
        #endregion

        /// <summary>
        /// Does nothing when the flag already has the requested value, and requires Model to be an
        /// InOutBlock. Setting true removes the last input contact from both the model and graph
        /// lists and decrements CountInputs; setting false adds a digital Adr input through
        /// AddContactGraphAndModel.
        /// </summary>
        public void SetStaticAdress(bool staticAdress)
        {
            InOutBlock inOutBlock = this.Model as InOutBlock;

            if (inOutBlock.StaticAdress.Equals(staticAdress))
                return;

            inOutBlock.StaticAdress = staticAdress;
            if (staticAdress)
            {
                this.Model.Inputs.Remove(this.Inputs[this.Inputs.Count - 1].ModelContact);
                this.Model.CountInputs--;
                this.Inputs.Remove(this.Inputs[this.Inputs.Count - 1]);
            }
            else
            {
                this.AddContactGraphAndModel(IOType.Input, "Adr", TypeValue.Digital, true, "Адрес порта или памяти блока");
            }
        }
    }
}
