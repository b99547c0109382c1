/*
 * Screen-side view of one block contact: pairs a Contact model with a position, a name-visibility
 * flag and a square hit test centred on that position.
 */
using EvvaVo;
using System;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.Drawing;
using Common;
using SoftPlcCommonData;

namespace FBComponents
{
    [Serializable]
    public class ContactGraph : SoftPLCBaseObjectGraph
    {
        private bool _showName;

        private Contact modelContact;

        public ContactGraph()
        {
            this._showName = true;

            this.mouseEnter = false;
            this.selected = false;
            this.left = 0;

            this.top = 0;
            this.modelContact = null;
        }

        public bool ShowName
        {
            get
            {
                return _showName;
            }
            set
            {
                _showName = value;
            }
        }

        public Contact ModelContact
        {
            get { return this.modelContact; }
            set
            {
                this.modelContact = value;
            }
        }

        /// <summary>
        /// The unscaled overload never reports a hit.
        /// </summary>
        public override bool CheckMouse(int x, int y)
        {
            return false;
        }

        /// <summary>
        /// The hit area is a square of side twice the scaled regulator size, centred on (left, top)
        /// and shifted back by the scroll offsets. Example: left 100, top 50, size 5 and no scroll
        /// give rectangle (95,45,10,10), so x from 95 to 104 hits.
        /// </summary>
        public override bool CheckMouse(int x, int y, double scaleFactor, int horizontalScrollBarValue, int verticalScrollBarValue)
        {
            int sizeConnectorSize = FBComponentsCommon.GetSizeConnectionRegulatorScale(scaleFactor);

            Rectangle rect = new Rectangle(this.left - sizeConnectorSize - horizontalScrollBarValue, this.top - sizeConnectorSize - verticalScrollBarValue, sizeConnectorSize * 2, sizeConnectorSize * 2);
            if (rect.Contains(x, y))
                return true;

            return false;
        }
    }
}
