/*
 * Draws a function block of a diagram as a bitmap and keeps its graphic contacts matched to the
 * contact lists of its Block model. Draw measures the names with the settings fonts and sizes the
 * rectangle to fit them. It snaps the width up to the scaled grid step, paints the frame, names, Z
 * number and contact stubs, stores the on-screen contact positions, then keeps the finished static
 * picture in simpleBmpBlock. DrawValuesOnContactsBlock restarts from that copy and writes current
 * values over it, so it relies on sizes Draw cached in fields and needs at least one Draw before
 * it. The contact-editing methods change Inputs/Outputs and Model.Inputs/Model.Outputs together,
 * treating them as parallel by index, with ContactID as a zero-based position. Left, Top and Move
 * work on the model's unscaled XBlock/YBlock, while contourRect and contact positions are in
 * scaled units.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Xml.Serialization;

using EvvaVo;

namespace FBComponents {
    /// <summary>
    /// XmlInclude lets XmlSerializer write and read InOutBlockGraph instances held through
    /// BlockGraph-typed references.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(InOutBlockGraph))]
    public class BlockGraph : SoftPLCObjectGraph {
        private bool showTypeName;
        private bool showBlockName;
        private int zOrder; // Z-порядок устройства

        /// <summary>
        /// Graphic contacts; Draw and the contact-editing methods index them in step with
        /// Model.Inputs, so both lists are expected to share order and length.
        /// </summary>
        private List<ContactGraph> _inputs;
        private List<ContactGraph> _outputs;
        /// <summary>
        /// Only stored and exposed through IsVerify; Draw picks settings.BlockPenVerify whatever
        /// this holds.
        /// </summary>
        private bool isVerify; // верификация всех входов и выходов
        /// <summary>
        /// Block rectangle in scaled diagram coordinates, set by Draw and tested by CheckMouse; it
        /// is empty until the first Draw.
        /// </summary>
        private Rectangle contourRect;

        /// <summary>
        /// Picture of the block without values, cloned at the end of Draw;
        /// DrawValuesOnContactsBlock starts from a copy of it each time.
        /// </summary>
        protected Bitmap simpleBmpBlock; // объект данного блока простого (половина верхней части)

        /// <summary>
        /// Scaled height of the type-name band; like the fields below, Draw caches it so
        /// DrawValuesOnContactsBlock can place text without measuring again.
        /// </summary>
        private int typeNameHeight;
        private int deltaYContact;

        private short indentLeft;
        private short indentRight;
        private short indentTop;
        private short indentBottom;
        private short sizeWidth;
        private short sizeHeight;
        /// <summary>
        /// Y in the bitmap where the contact rows begin: indentTop, plus typeNameHeight when the
        /// type name is shown.
        /// </summary>
        private int dTop;

        /// <summary>
        /// Starts true and is set false by DrawValuesOnContactsBlock once values have been painted.
        /// </summary>
        private bool needRefreshValue = true;

        public BlockGraph() : base() {
            showTypeName = true;
            showBlockName = true;
            _inputs = new List<ContactGraph>();
            _outputs = new List<ContactGraph>();
        }

        /// <summary>
        /// Only read and written here; setting it to true is left to code outside this class.
        /// </summary>
        public bool NeedRefreshValue {
            get { return needRefreshValue; }
            set { needRefreshValue = value; }
        }

        [Browsable(false)]
        public bool ShowTypeName {
            get { return showTypeName; }
            set { showTypeName = value; }
        }

        [Browsable(false)]
        public bool ShowBlockName {
            get { return showBlockName; }
            set { showBlockName = value; }
        }

        [Category("2. Графические параметры")]
        [DisplayName("Z приоритет")]
        [ReadOnly(true)]
        public int ZOrder {
            get { return zOrder; }
            set { zOrder = value; }
        }

        [Browsable(false)]
        public List<ContactGraph> Inputs {
            get { return _inputs; }
            set { _inputs = value; }
        }

        [Browsable(false)]
        public virtual List<ContactGraph> Outputs {
            get { return _outputs; }
            set { _outputs = value; }
        }

        [Browsable(false)]
        public bool IsVerify {
            get { return isVerify; }
            set { isVerify = value; }
        }

        public Rectangle ContourRect {
            get { return contourRect; }
            set { contourRect = value; }
        }

        // внетрення переменная блока на панели мнемосхемы
        public Block Model {
            // Yields null when there is no model or it is not a Block, so most members below need
            // a Block model attached before use.
            get {
                return (this.ModelPlcObject == null || !(this.ModelPlcObject is Block)) ? null : this.ModelPlcObject as Block;
            }
        }

        /// <summary>
        /// Position is held by the model in unscaled units, so moving the graph object changes the
        /// model directly.
        /// </summary>
        public override int Left {
            get { return Model.XBlock; }
            set { Model.XBlock = value; }
        }

        public override int Top {
            get { return Model.YBlock; }
            set { Model.YBlock = value; }
        }

        /// <summary>
        /// Bitmap is not serialized to XML; it is rebuilt by Draw.
        /// </summary>
        [XmlIgnore]
        public Bitmap SimpleBmpBlock {
            get { return simpleBmpBlock; }
            set { simpleBmpBlock = value; }
        }

        /// <summary>
        /// метод возвращает количество контактов для отображения
        /// METHOD_SHOW_DYNAMIC_CONTACT
        /// </summary>
        public int GetCountContactsForShowing(IOType ioType) {
            // -1 marks an invalid request, separate from a real count of zero.
            if (ioType == IOType.Unknown) {
                return -1;
            }

            int result = 0;
            List<Contact> contactModels = (ioType == IOType.Input) ? Model.Inputs : Model.Outputs;
            // User blocks can hide single contacts through IsShow, so only visible ones are
            // counted; other block types show all their contacts.
            if (Model.TypeObjectPLC == SoftPLCObjectType.USER_BLOCK) {
                foreach (Contact item in contactModels) {
                    if ((item as ContactUserBlock).IsShow) {
                        result++;
                    }
                }
            } else {
                result = contactModels.Count;
            }

            return result;
        }

        /// <summary>
        /// метод отрисовывает простой (кроме страничка с уставками) блок на основе его свойств 
        /// </summary>
        public override void Draw(double scaleFactor, FBComponentsSettings settings) {
            // EMPTY and CONNECT objects get no bitmap here, and nothing is drawn without settings.
            if (ModelPlcObject == null || Model == null || Model.TypeObjectPLC == SoftPLCObjectType.EMPTY || Model.TypeObjectPLC == SoftPLCObjectType.CONNECT || settings == null)
                return; // если нет свойств для отрисовки - выходим

            // смещение подписи контакта
            int deltaContactAndName = FBComponentsCommon.GetDeltaContactAndNameScale(scaleFactor);
            Graphics gr = null; // объект рисовальщика
            Pen penCurrent = settings.BlockPenVerify;

            // The scaled sizes are taken again on each call, so a zoom change takes effect on the
            // next Draw.
            int sizeContactScale = FBComponentsCommon.GetSizeContactScale(scaleFactor);
            typeNameHeight = FBComponentsCommon.GetTypeNameHeightScale(scaleFactor);
            deltaYContact = FBComponentsCommon.GetDeltaYContactScale(scaleFactor);
            int countInputsForShow = GetCountContactsForShowing(IOType.Input);
            int countOutputsForShow = GetCountContactsForShowing(IOType.Output);
            // The rectangle must be tall enough for the longer side, so the larger of the two
            // visible counts sets the height.
            int countForShowMax = countInputsForShow > countOutputsForShow ? countInputsForShow : countOutputsForShow;

            // это одинаково для всех блоков
            indentLeft = (short)FBComponentsCommon.GetIndentLeftScale(scaleFactor);
            indentRight = (short)FBComponentsCommon.GetBlockIndentRightScale(scaleFactor);
            indentTop = (short)FBComponentsCommon.GetBlockIndentTopScale(scaleFactor);
            indentBottom = (short)FBComponentsCommon.GetBlockIndentBottomScale(scaleFactor);

            // высчитываем параметры ширины и высоты блока + отступы сверху и снизу для расположения блока на мнемосхеме
            if (bmpObject == null) {
                bmpObject = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            }
            gr = Graphics.FromImage(BmpObject);

            // замеряем ширину имени блока
            float fontBlockSizeFloat = FBComponentsCommon.GetFloatValueScale(settings.FontBlockSystemName.Size, scaleFactor);
            Font fontBlockSystemName = settings.FontBlockSystemName;
            SizeF sizeBlockTypeName = gr.MeasureString(Model.SystemName, fontBlockSystemName);
            float widthTypeBlock = sizeBlockTypeName.Width;

            // замеряем шрифт номера приоритета в верхнем углу блока
            Font fontNumberPriorityBlock = settings.FontNumberPriorityBlock;
            SizeF sizeZNumber = gr.MeasureString(Model.ZOrder.ToString(), fontNumberPriorityBlock);

            // высчитываем размеры прямоугольника блока
            sizeWidth = (short)FBComponentsCommon.GetBlockSizeWidthScale(scaleFactor);
            sizeHeight = (short)FBComponentsCommon.GetSizeHeightScale(showTypeName, countForShowMax, scaleFactor);

            // Widens the block so the type name fits between two Z-number widths plus 10 px.
            // Example: width 80, Z width 8, name 70: 80-16-10=54<70, so width becomes 70+16+10=96.
            if (sizeWidth - (int)sizeZNumber.Width * 2 - 10 < widthTypeBlock)
                sizeWidth += (short)((int)widthTypeBlock - sizeWidth + (int)sizeZNumber.Width * 2 + 10);

            // замеряем шрифт подписи входов/выходов
            Font fontContactName = settings.FontContactName;
            float listPinSystemLength = 0;
            float listPinLengthMaxInput = 0;
            float listPinLengthMaxOutput = 0;
            for (int i = 0; i < Model.Inputs.Count; i++) {
                SizeF sizeInputPinSystem = gr.MeasureString(Model.Inputs[i].Name, fontContactName);
                float sizeInputPin = sizeInputPinSystem.Width;
                if (sizeInputPin > listPinLengthMaxInput) {
                    listPinLengthMaxInput = sizeInputPin;
                }
            }
            for (int i = 0; i < Model.Outputs.Count; i++) {
                SizeF sizeOutputPinSystem = gr.MeasureString(Model.Outputs[i].Name, fontContactName);
                float sizeOutputPin = sizeOutputPinSystem.Width;
                if (sizeOutputPin > listPinLengthMaxOutput) {
                    listPinLengthMaxOutput = sizeOutputPin;
                }
            }

            // Needed width is the widest input label plus the widest output label plus the label
            // offset and contact gap; it measures every contact, including hidden user-block ones.
            listPinSystemLength = listPinLengthMaxInput + listPinLengthMaxOutput + deltaContactAndName + FBComponentsCommon.GetDeltaContactsScale(scaleFactor);
            if (sizeWidth < (short)listPinSystemLength) {
                sizeWidth = (short)listPinSystemLength;
            }

            // округляем ширину блока функционального
            int defaultBlockSize = FBComponentsCommon.GetIntValueScale(10, scaleFactor);
            // Rounds the width up to a whole number of scaled grid steps. With a step of 10, 96
            // gives ceil(9.6)=10, so 100.
            double tempRatio = Math.Ceiling((double)sizeWidth / defaultBlockSize);
            sizeWidth = (short)(tempRatio * defaultBlockSize);

            // запомниаем габариты рисуемого блока для последующего проверки выделения данного блока
            int contourLeft = FBComponentsCommon.GetIntValueScale(Left, scaleFactor);
            int contourTop = FBComponentsCommon.GetIntValueScale(Top, scaleFactor);
            contourRect = new Rectangle(contourLeft + indentLeft, contourTop + indentTop, sizeWidth, sizeHeight);

            // рисуем прямоугольник изделия
            Rectangle contourArea = new Rectangle(indentLeft, indentTop, sizeWidth, sizeHeight);

            // высчитываем габариты всего изображения блока на мнемосхеме
            int bmpObjectWidth = indentLeft + sizeWidth + indentRight;
            int bmpObjectHeight = indentTop + sizeHeight + indentBottom;

            // если создается новый блок на мнемосхеме - то инициализируем графику для блока
            gr.Dispose();
            try {
                // The bitmap is reused when its size is unchanged and only recreated when the size
                // differs.
                if (bmpObject == null || bmpObject.Width != bmpObjectWidth || bmpObject.Height != bmpObjectHeight) {
                    if (bmpObject != null) {
                        bmpObject.Dispose();
                    }
                    bmpObject = new Bitmap(bmpObjectWidth, bmpObjectHeight);
                }
                // The Graphics made earlier for measuring was disposed above; a new one is made
                // for the current bitmap.
                gr = Graphics.FromImage(BmpObject);
                gr.TextRenderingHint = TextRenderingHint.AntiAlias; // включили антиалиасинг (сглаживание шрифтов)
                // Clears the reused bitmap so earlier drawings and the margins stay transparent.
                gr.Clear(Color.Transparent);
            } catch (Exception ex) {
                Logger.LogException(ex);
                return;
            }

            if (gr == null) {
                return;
            }

            // устанавливаем кисть для закрашивания блока
            Brush brush = settings.BrushBlockDefault;
            // Selected-and-hovered has its own brush and is tested first, ahead of the single
            // states.
            if (Selected && MouseEnter) {
                brush = settings.BrushBlockMouseEnterSelected;
            } else if (Selected) {
                brush = settings.BrushBlockSelected;
            } else if (MouseEnter) {
                brush = settings.BrushBlockMouseEnter;
            }
            gr.FillRectangle(brush, contourArea);

            // прорисовываем боковую окантовку блока
            gr.DrawRectangle(penCurrent, contourArea);

            // прорисовываем внутреннюю линию блока
            dTop = indentTop;
            if (ShowBlockName) {
                FontStyle blockNameStyle = settings.FontBlockName.Style;
                Brush blockNameBrush = Brushes.Black;
                // An InOutBlock bound to a variable gets its name in dark green.
                if (Model is InOutBlock && (Model as InOutBlock).BindToVar) {
                    blockNameBrush = Brushes.DarkGreen;
                }
                Font fontBlockName = settings.FontBlockName;
                SizeF sizeString = gr.MeasureString(Model.Name, fontBlockName);
                int pozX = Convert.ToInt32((indentLeft) + (sizeWidth / 2 - sizeString.Width / 2));
                // Unlike the type name below, this Y leaves out indentTop and is shifted up 3 px,
                // so the block name is placed at the top of the bitmap, near the top margin.
                int pozY = (Convert.ToInt32(typeNameHeight / 2) - Convert.ToInt32(sizeString.Height / 2)) - 3;
                gr.DrawString(Model.Name, fontBlockName, blockNameBrush, pozX, pozY);
            }
            if (ShowTypeName) {
                int pozX = Convert.ToInt32((indentLeft) + (sizeWidth / 2 - sizeBlockTypeName.Width / 2));
                int pozY = indentTop + (Convert.ToInt32(typeNameHeight / 2) - Convert.ToInt32(sizeBlockTypeName.Height / 2));
                gr.DrawString(Model.SystemName, fontBlockSystemName, Brushes.Black, pozX, pozY);
                // Moves the start of the contact rows below the type-name band.
                dTop += typeNameHeight;
            }

            // рисуем черточку у Z-позиции устройства и число са атрибутом z_order от Model текущего устройства
            int dFrame = 1; // отступ рамки z-позиции от габарита устройства
            // Z number goes in the top-right corner, inset by dFrame; the two lines after it draw
            // its frame on the left and below.
            int pozX2 = Convert.ToInt32((indentLeft) + sizeWidth - sizeZNumber.Width - dFrame);
            int pozY2 = (indentTop) + dFrame;
            gr.DrawString(Model.ZOrder.ToString(), fontNumberPriorityBlock, Brushes.Black, pozX2, pozY2);
            gr.DrawLine(penCurrent,
                            pozX2 - dFrame - 1,
                            indentTop,
                            pozX2 - dFrame - 1,
                            indentTop + sizeZNumber.Height + dFrame);
            gr.DrawLine(penCurrent,
                            pozX2 - dFrame - 1,
                            indentTop + sizeZNumber.Height + dFrame,
                            indentLeft + sizeWidth,
                            indentTop + sizeZNumber.Height + dFrame);

            // рисуем линии каждого имени и входа/выхода // если показывать тип - то рисуем разделительную линию
            if (showTypeName) {
                gr.DrawLine(penCurrent, indentLeft, dTop, indentLeft + sizeWidth, dTop);
            }

            // обработка входов
            int x = 0;
            // x counts only drawn contacts, so hidden user-block contacts leave no gap in the
            // rows.
            for (int i = 0; i < Inputs.Count; i++) {
                if (Model.TypeObjectPLC != SoftPLCObjectType.USER_BLOCK || (Inputs[i].ModelContact as ContactUserBlock).IsShow) {
                    // Centres each row in a band of height deltaYContact. With deltaYContact 20:
                    // first row dTop+10, second dTop+30.
                    int y = dTop + ((x + 1) * deltaYContact) - deltaYContact / 2;
                    // Stub runs from the middle of the contact marker to the rectangle's left
                    // edge.
                    gr.DrawLine(penCurrent, sizeContactScale / 2, y, indentLeft, y);
                    // Stores where the contact sits on the diagram in scaled units, so connection
                    // drawing and hit tests use the latest layout.
                    Inputs[i].Left = FBComponentsCommon.GetIntValueScale(Left, scaleFactor) + sizeContactScale / 2;
                    Inputs[i].Top = FBComponentsCommon.GetIntValueScale(Top, scaleFactor) + y;
                    // подсветка выбранного контакта
                    if (Inputs[i].MouseEnter || Inputs[i].Selected) {
                        int sizeConnRegulator = FBComponentsCommon.GetSizeConnectionRegulatorScale(scaleFactor);
                        // Square of side 2*sizeConnRegulator centred on the contact end marks the
                        // hovered or selected contact.
                        gr.FillRectangle(new SolidBrush(settings.PenConnectionSelected.Color), (sizeContactScale / 2) - sizeConnRegulator, y - sizeConnRegulator, sizeConnRegulator * 2, sizeConnRegulator * 2);
                    }

                    // рисуем имя взодов/выходов 
                    if (Inputs[i].ShowName) {
                        SizeF sizeContactName1 = gr.MeasureString(Inputs[i].ModelContact.Name, fontContactName);
                        // Input labels are left-aligned just inside the rectangle, offset by
                        // deltaContactAndName.
                        int shiftPos1 = indentLeft + deltaContactAndName;
                        int positionTop1 = Convert.ToInt32(y - (sizeContactName1.Height / 2));
                        gr.DrawString(Inputs[i].ModelContact.Name, fontContactName, Brushes.Black, shiftPos1, positionTop1);
                    }
                    x++;
                }
            }
            // обработка выходов
            x = 0;
            for (int i = 0; i < Outputs.Count; i++) {
                if (Model.TypeObjectPLC != SoftPLCObjectType.USER_BLOCK || (Outputs[i].ModelContact as ContactUserBlock).IsShow) {
                    int y = dTop + ((x + 1) * deltaYContact) - deltaYContact / 2;
                    // Output stub runs from the rectangle's right edge to half a contact size
                    // before the bitmap's right border.
                    gr.DrawLine(penCurrent, indentLeft + sizeWidth, y, bmpObjectWidth - (sizeContactScale / 2), y);
                    Outputs[i].Left = FBComponentsCommon.GetIntValueScale(Left, scaleFactor) + bmpObjectWidth - (sizeContactScale / 2);
                    Outputs[i].Top = FBComponentsCommon.GetIntValueScale(Top, scaleFactor) + y;
                    // подсветка выбранного контакта
                    if (Outputs[i].MouseEnter || Outputs[i].Selected) {
                        int sizeConnRegulator = FBComponentsCommon.GetSizeConnectionRegulatorScale(scaleFactor);
                        gr.FillRectangle(new SolidBrush(settings.PenConnectionSelected.Color), bmpObjectWidth - sizeConnRegulator - (sizeContactScale / 2), y - sizeConnRegulator, sizeConnRegulator * 2, sizeConnRegulator * 2);
                    }

                    // рисуем название входов/выходов
                    if (Outputs[i].ShowName) {
                        SizeF sizeContactNameOutput = gr.MeasureString(Outputs[i].ModelContact.Name, fontContactName);
                        // Output labels are right-aligned against the inner right edge, using the
                        // measured text width.
                        int shiftPos2 = (indentLeft + sizeWidth) - (int)(sizeContactNameOutput.Width) - deltaContactAndName;
                        int positionTop2 = Convert.ToInt32(y - (sizeContactNameOutput.Height / 2));
                        gr.DrawString(Outputs[i].ModelContact.Name, fontContactName, Brushes.Black, shiftPos2, positionTop2);
                    }
                    x++;
                }
            }

            // Keeps a value-free copy before values are painted, so values can later be redrawn on
            // it without a full Draw.
            simpleBmpBlock = (Bitmap)bmpObject.Clone();
            DrawValuesOnContactsBlock(scaleFactor, settings);

            gr.Dispose();
        }

        /// <summary>
        /// метод отрисовывает значения на контактах и на некоторых типах блоках (InOut), на вход получает копию блока тип Bitmap
        /// </summary>
        public void DrawValuesOnContactsBlock(double scaleFactor, FBComponentsSettings settings) {
            // The current bitmap is replaced by a new copy of simpleBmpBlock, so values from an
            // earlier call are dropped. simpleBmpBlock must already exist, which means Draw must
            // have run.
            bmpObject.Dispose();
            bmpObject = null;
            bmpObject = (Bitmap)simpleBmpBlock.Clone();
            Graphics gr = Graphics.FromImage(bmpObject);
            gr.TextRenderingHint = TextRenderingHint.AntiAlias;

            Font fontContactValue = settings.FontContactValue;
            Font fontBlockValue = settings.FontBlockSystemName;

            // Only these block kinds show a value inside the rectangle; all of them take it from
            // the model.
            if (ModelPlcObject is InOutBlock || ModelPlcObject is FB_Timer || ModelPlcObject is FB_Counter) {
                SizeF sizeInput;
                string val = null;
                if (ModelPlcObject is InOutBlock) {
                    val = (ModelPlcObject as InOutBlock).Value;
                } else if (ModelPlcObject.TypeObjectPLC == SoftPLCObjectType.TIMER) {
                    // TIMER shows its third output and TRUETIMER its second; the indexes assume
                    // those models have that many outputs.
                    val = (ModelPlcObject as Block).Outputs[2].Value;
                } else if (ModelPlcObject.TypeObjectPLC == SoftPLCObjectType.TRUETIMER) {
                    val = (ModelPlcObject as Block).Outputs[1].Value;
                } else if (ModelPlcObject is FB_Counter) {
                    val = (ModelPlcObject as FB_Counter).Outputs[1].Value;
                }
                sizeInput = gr.MeasureString(val, fontBlockValue);
                int pozX = Convert.ToInt32((indentLeft) + (sizeWidth / 2 - sizeInput.Width / 2));
                int pozY;
                // Value is centred across the block width and vertically in the area below the
                // type-name band, or in the whole rectangle if the band is hidden.
                if (ShowTypeName) {
                    pozY = indentTop + typeNameHeight + (Convert.ToInt32((sizeHeight - typeNameHeight) / 2) - Convert.ToInt32(sizeInput.Height / 2));
                } else {
                    pozY = indentTop + (Convert.ToInt32(sizeHeight / 2) - Convert.ToInt32(sizeInput.Height / 2));
                }
                gr.DrawString(val, fontBlockValue, Brushes.Black, pozX, pozY);
            }

            // Contact values are drawn only in this display mode; the in-block value above does
            // not depend on it.
            if (settings.TypeShowValue == TypeShowValue.ShowOnContacts) {
                // выводим значения входов
                int i = 0;
                for (int y = 0; y < Inputs.Count; y++) {
                    if (Model.TypeObjectPLC != SoftPLCObjectType.USER_BLOCK || (Inputs[y].ModelContact as ContactUserBlock).IsShow) {
                        // Uses the same row formula and visible-only counter as Draw, so each
                        // value lines up with its stub.
                        int yShift = dTop + ((i + 1) * deltaYContact) - deltaYContact / 2;

                        if (Inputs[y].ModelContact.Value != null) {
                            SizeF sizeInput = gr.MeasureString(Inputs[y].ModelContact.Value, fontContactValue);
                            // Input value is right-aligned to end at the rectangle's left edge,
                            // with its baseline on the stub line (posY is the row minus the text
                            // height).
                            int posX = Convert.ToInt32(indentLeft - (sizeInput.Width));
                            int posY = yShift - Convert.ToInt32(sizeInput.Height);
                            gr.DrawString(Inputs[y].ModelContact.Value, fontContactValue, Brushes.Black, posX, posY);
                        }
                        i++;
                    }
                }

                // выводим значения выходов
                i = 0;
                for (int y = 0; y < Outputs.Count; y++) {
                    if (Model.TypeObjectPLC != SoftPLCObjectType.USER_BLOCK || (Outputs[y].ModelContact as ContactUserBlock).IsShow) {
                        int yShift = dTop + ((i + 1) * deltaYContact) - deltaYContact / 2;

                        // A null value draws nothing but still uses up the row, because i is
                        // advanced anyway.
                        if (Outputs[y].ModelContact.Value != null) {
                            SizeF sizeOutput = gr.MeasureString(Outputs[y].ModelContact.Value, fontContactValue);
                            // Output values start at the rectangle's right edge and sit just above
                            // the stub.
                            int posX = indentLeft + sizeWidth;
                            int posY = yShift - Convert.ToInt32(sizeOutput.Height);
                            gr.DrawString(Outputs[y].ModelContact.Value, fontContactValue, Brushes.Black, posX, posY);
                        }
                        i++;
                    }
                }
            }
            fontContactValue = null;
            fontBlockValue = null;

            needRefreshValue = false;
            gr.Dispose();
            gr = null;
        }

        /// <summary>
        /// метод связывает графические объекты (входы и выходы) с моделью блока (её входами и выходами) FB_Block
        /// </summary>
        public void LinkingGraphContactsToModel() {
            Block model = this.Model;        // уставки модели блока
            // When the graph has no more inputs than the model, all graph inputs are rebuilt, one
            // per model input, with ShowName true and an empty description, which discards earlier
            // display settings. Otherwise the existing graph inputs are relinked by index, which
            // reads model.Inputs[i] for every graph input.
            if (this.Inputs.Count <= model.CountInputs) {
                this.Inputs.Clear();
                for (int i = 0; i < model.CountInputs; i++) {
                    ContactGraph contactGraph = new ContactGraph();
                    contactGraph.ShowName = true;
                    contactGraph.SystemDescription = "";
                    this.Inputs.Add(contactGraph);
                    contactGraph.ModelContact = model.Inputs[i];
                }
            } else {
                for (int i = 0; i < this.Inputs.Count; i++) {
                    Inputs[i].ModelContact = model.Inputs[i];
                }
            }
            // Outputs follow the same rule when the graph has no more of them than the model.
            if (this.Outputs.Count <= model.CountOutputs) {
                this.Outputs.Clear();
                for (int i = 0; i < model.CountOutputs; i++) {
                    ContactGraph contactGraph = new ContactGraph();
                    contactGraph.ShowName = true;
                    contactGraph.SystemDescription = "";
                    this.Outputs.Add(contactGraph);
                    contactGraph.ModelContact = model.Outputs[i];
                }
            } else {
                // When the graph has more outputs, the graph is treated as the source: the model's
                // output list is rebuilt from the graph contacts' ModelContact and CountOutputs is
                // set to match.
                model.Outputs.Clear();
                for (int i = 0; i < this.Outputs.Count; i++) {
                    model.Outputs.Add(this.Outputs[i].ModelContact);
                }
                model.CountOutputs = model.Outputs.Count;
            }
        }

        /// <summary>
        /// метод добавляет новый вход или выход для блоков, которые динамически этого поддерживают
        /// METHOD_SHOW_DYNAMIC_CONTACT
        /// </summary>
        public void AddContactGraphAndModel(IOType contactType, string name, TypeValue typeValue, bool showName, string systemDescription) {
            // Contact length comes from the per-type lookup table, so it matches typeValue.
            Contact newContactModel = new Contact(this.Model, contactType);
            newContactModel.Length = FBComponentsCommon.lenghtOfTypeValues2[typeValue];
            newContactModel.Name = name;
            newContactModel.TypeValue = typeValue;
            this.AddContactGraphAndModel(contactType, showName, systemDescription, newContactModel);
        }

        /// <summary>
        /// Moves a contact to insertPosition in both the model list and the graph list, keeping
        /// them parallel. The position refers to the list after removal: moving A to 2 in [A,B,C,D]
        /// gives [B,C,A,D]. ContactIDs are not changed here; UpdateContactsID renumbers them.
        /// </summary>
        public void MoveContact(IOType contactType, Contact contactModel, int insertPosition, List<Connection> blockConnections) {
            Block Model = this.Model;        // внутренная переменная функсионального блока
            List<Contact> contactModels = contactType == IOType.Input ? Model.Inputs : Model.Outputs;
            // Nothing to do if the target is past the end or already holds this contact.
            if (insertPosition >= contactModels.Count || contactModels[insertPosition] == contactModel) {
                return;
            }
            int oldContactIndex = contactModels.IndexOf(contactModel);
            if (oldContactIndex < 0) {
                return;
            }
            List<ContactGraph> contactGraphs = contactType == IOType.Input ? Inputs : Outputs;
            // Graph contact is found by the model contact's index, which relies on both lists
            // sharing order.
            ContactGraph contactGraph = contactGraphs[oldContactIndex];
            contactModels.RemoveAt(oldContactIndex);
            contactGraphs.RemoveAt(oldContactIndex);

            contactModels.Insert(insertPosition, contactModel);
            contactGraphs.Insert(insertPosition, contactGraph);
        }

        /// <summary>
        /// After a reorder, maps connections from each contact's old ContactID to its new position,
        /// then renumbers ContactID to the position. Example: after [B(1), C(2), A(0)], a
        /// connection to A changes index from 0 to 2, and one to B from 1 to 0.
        /// </summary>
        public void UpdateContactsID(IOType contactType, List<Connection> blockConnections) {
            Block Model = this.Model;        // внутренная переменная функсионального блока
            List<Contact> contactModels = contactType == IOType.Input ? Model.Inputs : Model.Outputs;
            List<ContactGraph> contactGraphs = contactType == IOType.Input ? Inputs : Outputs;

            for (int i = 0; i < contactModels.Count; ++i) {
                // blockConnections is consumed: every rewritten connection is removed from the
                // caller's list, so a later contact whose old ID equals an index already written
                // cannot match it again.
                for (int j = 0; j < blockConnections.Count; ++j) {
                    Connection connection = blockConnections[j];
                    if (contactType == IOType.Input) {
                        if (connection.InputContactIndex != contactModels[i].ContactID) {
                            continue;
                        }
                        connection.InputContactIndex = i;
                        blockConnections.Remove(connection);
                        // On the input side, the break means at most one connection per contact is
                        // rewritten in a call.
                        break;
                    } else if (contactType == IOType.Output) {
                        if (connection.OutputContactIndex != contactModels[i].ContactID) {
                            continue;
                        }
                        connection.OutputContactIndex = i;
                        blockConnections.Remove(connection);
                        // On the output side, j-- makes up for the removal so that every
                        // connection from that output is rewritten.
                        j--;
                        continue;
                    }
                }
            }

            for (int i = 0; i < contactModels.Count; ++i) {
                // IDs become positions again; the graph contact's model is normally the same
                // object, and the graph list must be at least as long as the model list.
                contactModels[i].ContactID = i;
                contactGraphs[i].ModelContact.ContactID = i;
            }

        }

        /// <summary>
        /// метод добавлет вход или выход к блоку
        /// METHOD_SHOW_DYNAMIC_CONTACT
        /// </summary>
        /// <param name="contactType">назначение нового контакта: вход/выход</param>
        /// <param name="showName">отображать имя контакта на мнемосхеме или не отображать</param>
        /// <param name="systemDescription">описание входа (как правило long-тег в CODESYS CUBE)</param>
        /// <param name="contactModel">модель добавляемого контакта</param>
        public void AddContactGraphAndModel(IOType contactType, bool showName, string systemDescription, Contact contactModel) {
            ContactGraph contactGraph = new ContactGraph();
            contactGraph.ShowName = showName;
            contactGraph.SystemDescription = systemDescription;
            contactGraph.ModelContact = contactModel;

            Block Model = this.Model;        // внутренная переменная функсионального блока
            if (contactType.Equals(IOType.Input)) {
                Inputs.Add(contactGraph);
                // New ID is the count before the increment, so IDs stay zero-based positions: with
                // 3 inputs the new one gets ID 3 and the count becomes 4.
                contactModel.ContactID = Model.CountInputs;
                Model.CountInputs++;
                Model.Inputs.Add(contactModel);
            } else if (contactType.Equals(IOType.Output)) {
                Outputs.Add(contactGraph);
                contactModel.ContactID = Model.CountOutputs;
                Model.CountOutputs++;
                Model.Outputs.Add(contactModel);
            }
        }

        /// <summary>
        /// метод удаляет контакт по его типу и его ContactID
        /// по порядковому ID-контакту удаляет из пары списков контакт и так же смещает ID контакта у всех контактов в соответствии с массивами
        /// METHOD_SHOW_DYNAMIC_CONTACT
        /// </summary>
        public bool RemoveContactGraphAndModel(IOType contactType, int contactID) {
            Block Model = this.Model;
            List<ContactGraph> inputsOrOutputs = null;
            List<Contact> inputsOrOutputsModels = null;
            // Unknown types leave both lists null, and the method then returns false.
            if (contactType.Equals(IOType.Input)) {
                inputsOrOutputs = Inputs;
                inputsOrOutputsModels = Model.Inputs;
            } else if (contactType.Equals(IOType.Output)) {
                inputsOrOutputs = Outputs;
                inputsOrOutputsModels = Model.Outputs;
            }
            if (inputsOrOutputs != null) {
                foreach (var contactGraph in inputsOrOutputs) {
                    if (contactGraph.ModelContact.ContactID.Equals(contactID)) {
                        // A connected contact is not removed; the user is warned and false is
                        // returned.
                        if (contactGraph.ModelContact.IsConnect) {
                            FBComponentsCommon.ShowWarningMessage("Невозможно удалить входы", "Невозможно удалить вход с именем: " + contactGraph.ModelContact.Name + ". Вход имеет подключенную к нему связь.");
                            return false;
                        } else {
                            inputsOrOutputsModels.Remove(contactGraph.ModelContact);
                            // Removing during foreach works here only because break leaves the
                            // loop at once; List<T> would throw InvalidOperationException if it
                            // were enumerated further.
                            inputsOrOutputs.Remove(contactGraph);
                            if (contactType.Equals(IOType.Input)) {
                                Model.CountInputs--;
                            } else if (contactType.Equals(IOType.Output)) {
                                Model.CountOutputs--;
                            }
                            break;
                        }
                    }
                }
                // Closes the gap in IDs: removing ID 1 from 0..3 makes 2 and 3 become 1 and 2.
                // This runs and true is returned even when no contact had the given ID.
                foreach (var contactGraph in inputsOrOutputs) {
                    if (contactGraph.ModelContact.ContactID > contactID) {
                        contactGraph.ModelContact.ContactID--;
                    }
                }
                return true;
            }
            return false;
        }

        public override bool MouseEnter {
            set {
                mouseEnter = value;
                // When the pointer leaves the block, hover is cleared on all contacts, so no
                // contact stays highlighted.
                if (value == false) // Если здесь false, то сбрасываем состояние у всех контактов тоже
                {
                    foreach (var contact in Inputs) {
                        contact.MouseEnter = false;
                    }
                    foreach (var contact in Outputs) {
                        contact.MouseEnter = false;
                    }
                }
            }
        }

        public override bool CheckMouse(int x, int y)
        {
            // Returns false in all cases; the five-argument overload is the one that tests the
            // contour.
            return false;
        }

        /// <summary>
        /// метод воизводит проверку на наличие мыши на устройстве путем проверки объекта контура - отдельно от проверки проверки внутри контуров внутренних составных частей.
        /// </summary>
        public override bool CheckMouse(int x, int y, double scaleFactor, int horizontalScrollBarValue, int verticalScrollBarValue) {
            // Scroll offsets turn viewport coordinates into diagram coordinates before testing
            // against the scaled contourRect.
            return contourRect.Contains(x + horizontalScrollBarValue, y + verticalScrollBarValue);
        }

        /// <summary>
        /// перемещение устройст по полю с учётом сетки
        /// </summary> 
        public bool Move(int x, int y, int startX, int startY, double scaleFactor) {
            bool isChanged = false;

            int diffX = x - startX;
            int diffY = y - startY;

            //  считаем с учетом сетки
            int defaultBlockSize = (int)(10 * scaleFactor);
            // Integer division truncates toward zero: with step 10, a drag of 27 gives 20 and -27
            // gives -20, so small drags do not move the block.
            int newX = diffX / defaultBlockSize;
            newX *= defaultBlockSize;
            int newY = diffY / defaultBlockSize;
            newY *= defaultBlockSize;
            if (newX != 0 || newY != 0) {
                // Dividing by scaleFactor converts back to model units: at scale 1.5 the step is
                // 15 and a 30 px drag adds 20.
                Model.XBlock += (int)(newX / scaleFactor);
                Model.YBlock += (int)(newY / scaleFactor);
                // Left and Top write XBlock/YBlock again; the values are unchanged, so the model
                // position is the one just set.
                Left = Model.XBlock;
                Top = Model.YBlock;
                isChanged = true;
            }
            // True only when the block actually moved by at least one grid step on one axis.
            return isChanged;
        }

        /// <summary>
        /// добавляет входы и выходы в функсиональный блок
        /// </summary>
        public void AddInputContact() {
            // A block holds at most 16 inputs; beyond that the user is warned and nothing is
            // added.
            if (Inputs.Count < 16) {
                ContactGraph contact = new ContactGraph();
                // Graph contact is added before the model is checked, so it stays in Inputs even
                // without a Block model.
                Inputs.Add(contact);
                if (this.Model != null && this.Model != null) {
                    Block model = this.Model;
                    if (model != null) {
                        model.CountInputs++;
                        Contact contactModel = new Contact(Model, IOType.Input);
                        model.Inputs.Add(contactModel);
                        contact.ModelContact = contactModel;
                    }
                }
            } else {
                FBComponentsCommon.ShowWarningMessage("Невозможно добавить вход", "Количество входов превышает допустимое: " + 16 + "!");
            }
        }

        public void AddOutputContact() {
            // Outputs have the same limit of 16 as inputs.
            if (Outputs.Count < 16) {
                // This ContactGraph gets its ModelContact set, like the one made in
                // AddInputContact.
                ContactGraph contact = new ContactGraph();
                Outputs.Add(contact);
                if (this.Model != null && this.Model != null) {
                    Block model = this.Model;
                    if (model != null) {
                        model.CountOutputs++;
                        Contact contactModel = new Contact(Model, IOType.Output);
                        model.Outputs.Add(contactModel);
                        contact.ModelContact = contactModel;
                    }
                }
            } else {
                FBComponentsCommon.ShowWarningMessage("Невозможно добавить выход", "Количество выходов превышает допустимое: " + 16 + "!");
            }
        }

    }
}
