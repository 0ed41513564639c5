/*
 * Implements a zoomable, pannable WinForms canvas that draws a page area and a list of members,
 * and turns mouse and keyboard input into selecting, dragging, rubber-band grouping, placing,
 * copying, deleting and undoing members. Scale is held only in ZoomNum, which every coordinate is
 * multiplied by while drawing, and the Matrix holds only a translation, so FormToPoint and
 * PointToForm convert between screen pixels and model units from those two values. A member
 * waiting to be placed lives in showMember until a left-button release moves it into MemberS and
 * records an ADD step. Undo and redo swap REE steps between two stacks, and Save and OpenFile
 * stream a header, the page box, a count and then each member.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.ComponentModel;
using Renlevik;

namespace liaopai
{
    public class LaPaiPanel : UserControl
    {
        #region 字段
        /// <summary>
        /// Inline text editor opened by a left double-click on a LaPai_String1; mouse-down and
        /// wheel events end it first, and Delete does nothing while it is set.
        /// </summary>
        internal LaPai_String_Edit mEdit = null;
        /// <summary>
        /// Page area whose width and height size the white region and the guide marks; the property
        /// grid shows it when nothing is selected, and OpenFile replaces it.
        /// </summary>
        public CRegBox CRegBox = new CRegBox();
        /// <summary>
        /// Margin in model units at which the four corner guide marks are drawn.
        /// </summary>
        public static float bianju = 59f;
        /// <summary>
        /// Group filled by a rubber-band selection and wrapped in a LaPai_SizeRect; group deletion
        /// walks it.
        /// </summary>
        internal SelectMemberS selectMemberS;
        
        #endregion

        /// <summary>
        /// Moving corner of the placement box, in model units; BoxPoint2 stays at the mouse-down
        /// point, and Draw outlines the box between the two.
        /// </summary>
        private PointF BoxPoint;
        private PointF BoxPoint2;
        private PropertyGrid propertyGrid = null;
        /// <summary>
        /// Holds only translations (ShowAll and the pan and wheel handlers), which is why
        /// FormToPoint can read OffsetX and OffsetY alone.
        /// </summary>
        private Matrix math = new Matrix();


        /// <summary>
        /// Pixels per model unit; member Draw methods get it as a parameter rather than through the
        /// transform.
        /// </summary>
        internal float ZoomNum = 1;//显示图片的基准比例

        /// <summary>
        /// List order is drawing order, so later members paint on top and Select_1 searches from
        /// the end.
        /// </summary>
        public List<LaPaiMember> MemberS = new List<LaPaiMember>();//图元列表

        /// <summary>
        /// Pending member that follows the mouse, or a LaPai_SelRect during a rubber-band drag; it
        /// is not in MemberS until a left release places it.
        /// </summary>
        private LaPaiMember showMember = null;//在鼠标画的时候用，显示鼠标正在编辑的图元

        /// <summary>
        /// Last screen position of a middle-button pan, updated after each move so each step
        /// applies only the new delta.
        /// </summary>
        private Point MiddleDownPoint;

        private Stack<REE> undoS = new Stack<REE>();//撤销
        private Stack<REE> redoS = new Stack<REE>();//重做

        //记录一步操作，新的操作之后不能再重做
        private void AddStep(REE step)
        {
            // Each step's HH reverses its effect and returns the opposite step, which moves to the
            // other stack.
            undoS.Push(step);
            // After a new action, older redo steps could refer to list positions that have since
            // changed, so they are dropped.
            redoS.Clear();
        }

        public LaPaiPanel()
        {
            InitializeComponent();
            selectMemberS = new SelectMemberS(this);
            // Opaque stops the background from being erased separately; Draw clears and repaints
            // the whole client area from its own buffer, which avoids flicker.
            this.SetStyle(ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
            this.KeyDown += new KeyEventHandler(_KeyDown);
        }

        public LaPaiMember ShowMember
        {
            set
            {
                // Ends any text editing, any handle drag and the selection, then redraws before
                // the new pending member is stored, so it first appears on the next redraw.
                if (mEdit != null)
                    mEdit.EndEdit();
                MoveFun = null;
                if (SelectObj != null)
                    SelectObj.Sele = false;
                SelectObj = null;           
                Draw();
                showMember = value;
                // Both box corners start at the member's start point, so no placement outline
                // shows until a left mouse-down sets the anchor.
                BoxPoint2 = BoxPoint = showMember != null ? showMember.Spoint : new PointF();

            }
            get
            {
                return showMember;
            }
        }

        public PropertyGrid PropertyGrid
        {
            set
            {

                // Assigning the same grid again must not subscribe the handler a second time,
                // which would make every property change redraw twice.
                if (propertyGrid != null && value != null && propertyGrid.Equals(value))
                    return;
                propertyGrid = value;
                if (propertyGrid != null)
                    propertyGrid.PropertyValueChanged += propertyGrid_PropertyValueChanged;
            }
        }



        //更新属性表格，显示属性
        private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            
            Draw();//重新编辑
        }

        public void Draw()
        {
            // Also skips drawing while the control is too small, for example when minimized.
            if (this.Width < 50 || this.Height < 50)
                return;
            BufferedGraphics myBuffer1 = null;//用于缓冲双缓冲位图

            //获取绘图环境
            Graphics gs = this.CreateGraphics();
            // The buffer and the Graphics from CreateGraphics are allocated on every redraw and
            // disposed once the buffer is rendered.
            myBuffer1 = BufferedGraphicsManager.Current.Allocate(gs, this.ClientRectangle);

            //清空画布
            myBuffer1.Graphics.Clear(this.BackColor);
            //使用math对象里的矩阵变换实质上是进行了矩阵变换，所以当需要平移和缩放时只需要更改math对象就可以。
            myBuffer1.Graphics.Transform = math;
            
            // The container lets everything drawn below run under the translation alone and then
            // be closed as one block.
            GraphicsContainer gc = myBuffer1.Graphics.BeginContainer();

            // The page is drawn from the model origin, so after ShowAll the translation centres it
            // in the control.
            myBuffer1.Graphics.FillRectangle(Brushes.White, 0, 0, this.CRegBox.width * ZoomNum, this.CRegBox.height * ZoomNum);//显示白色范围

            //显示辅助线 
            float[] posX = new float[] { 5, LaPaiPanel.bianju, this.CRegBox.width - LaPaiPanel.bianju, this.CRegBox.width - 5 };
            // Each loop pass draws one L-shaped corner mark: i=0, j=0 joins (59,5), (59,59) and
            // (5,59) for the top-left corner, and j=1 or i=1 take the right and bottom values from
            // indices 2 and 3.
            float[] posY = new float[] { 5, LaPaiPanel.bianju, this.CRegBox.height - LaPaiPanel.bianju, this.CRegBox.height - 5 };
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 2; j++)
                    myBuffer1.Graphics.DrawLines(Pens.LightGray, new PointF[]{
                        new PointF(posX[j+1]*ZoomNum,posY[i*3]*ZoomNum), 
                        new PointF(posX[j+1]*ZoomNum,posY[i+1]*ZoomNum),
                        new PointF(posX[j*3]*ZoomNum,posY[i+1]*ZoomNum)
                    });


            // Members draw in list order, the pending member goes above them, and a group
            // rectangle goes last.
            foreach (LaPaiMember i in MemberS)//编辑的图元
            {
                i.Draw(myBuffer1.Graphics, ZoomNum);
            }
            if (showMember != null)//正在编辑的图元
                showMember.Draw(myBuffer1.Graphics, ZoomNum);

            // Single selections draw their own highlight through Sele; only a group rectangle,
            // which is not in MemberS, needs drawing here.
            if (SelectObj != null && SelectObj is LaPai_SizeRect)
                SelectObj.Draw(myBuffer1.Graphics, ZoomNum);

            if (showMember != null)//在绘制显示的边框
            {
                // The corners are sorted with Min and Max, so dragging up or left still gives a
                // positive width and height.
                float x = Math.Min(BoxPoint2.X, BoxPoint.X);
                float y = Math.Min(BoxPoint2.Y, BoxPoint.Y);
                float w = Math.Max(BoxPoint2.X, BoxPoint.X) - x;
                float h = Math.Max(BoxPoint2.Y, BoxPoint.Y) - y;
                if (w > 0 || h > 0)
                {
                    using (Pen pen = new Pen(Color.FromArgb(105, 105, 105), 2))
                        myBuffer1.Graphics.DrawRectangle(pen, x * ZoomNum, y * ZoomNum, w * ZoomNum, h * ZoomNum);
                }
            }
            myBuffer1.Graphics.EndContainer(gc);
            //将缓冲的图在屏幕上绘制
            myBuffer1.Render();
            myBuffer1.Dispose();
            gs.Dispose();
        }

        public void ShowAll()
        {
            //调整边界
            if (this.Width < 50 || this.Height < 50)
                return;
            // Resets pan and zoom. Example: a 420x320 control and a 200x100 page give z1=2 and
            // z2=3, so ZoomNum=2, and the page (400x200 pixels) is offset by (10,60) to centre it.
            math = new Matrix();

            float z1 = (this.Width - 20) / CRegBox.width;
            float z2 = (this.Height - 20) / CRegBox.height;

            ZoomNum = Math.Min(z1, z2);//显示图片的比例缩放

            z1 = (this.Width - CRegBox.width * ZoomNum) * 0.5f;
            z2 = (this.Height - CRegBox.height * ZoomNum) * 0.5f;

            math.Translate(z1, z2); //将坐标偏移 new matrix(1,0,0,1,z1,z2)
        }

        private void LaPaiPanel_Paint(object sender, PaintEventArgs e)
        {
            Draw();            //绘制
        }
        protected override void OnMouseWheel(MouseEventArgs e)//缩放
        {
            if (mEdit != null)
                mEdit.EndEdit();
            base.OnMouseWheel(e);

            //e.location  鼠标位置  e.Delta 鼠标滚轮选项
            PointF pf = FormToPoint(e.Location);//当前位置在解压前的编码区位置  //已经变换比例
            // Changes only the scale; the following lines shift the translation so the model point
            // under the cursor stays put.
            ZoomNum *= e.Delta > 0 ? 1.5f : 0.67f; //多少倍缩放       1.5
            Point pf1 = PointToForm(pf);//鼠标当前位置在控制区的位置
            // Example: offset 10, zoom 1, mouse at x=110 gives pf=100; at zoom 1.5 pf maps to 160,
            // so a -50 shift gives offset -40, and 100*1.5-40 is again 110.
            Matrix m = new Matrix(1, 0, 0, 1, e.X - pf1.X, e.Y - pf1.Y);//表示把控制区在当前位置和 默认解压位置 的差量 计算出来 （这样就保证 当前的位置每次滚动时 不变化）
            // Prepending one pure translation to another just adds the offsets, so math stays
            // translation-only.
            math.Multiply(m, MatrixOrder.Prepend);   //表示把之前的缩放比例还原，再使用新的缩放比例   注意顺序    //将缩放比例加入 矩阵运算
            Draw();//重绘
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Middle)//中键双击恢复到最初比例
            {
                ShowAll();
                Draw();
            }
            else if (e.Button == MouseButtons.Left)//左键双击修改文本
            {
                PointF pt = FormToPoint(e.Location);//解压窗口点坐标位置
                // A 10-pixel hit radius converted to model units; at ZoomNum 2 it is 5 units.
                float w = 10 / ZoomNum;//+-10个像素
                LaPaiMember e1 = Select_1(pt, w, ZoomNum);//当前位置是否有文本
                if (e1 != null && e1 is LaPai_String1)
                {
                    mEdit = new LaPai_String_Edit(e1 as LaPai_String1, this);//利用文本的双击事件
                    this.Controls.Add(mEdit);
                }

            }

            base.OnMouseDoubleClick(e);
        }

        internal LaPaiMember SelectObj
        {
            set
            {
                // Setting SelectedObject can raise grid events that come back here; the flag makes
                // such nested sets return without changing anything.
                if (_isChangingSelection)
                    return;
                try
                {
                    _isChangingSelection = true;
                    
                    selectObj = value;                    
                    if (propertyGrid != null)
                    {
                        if (selectObj != null)
                        {
                            propertyGrid.SelectedObject = selectObj;
                            RegisterSelectedObjectType(selectObj);
                        }
                        else
                        {
                            // With nothing selected, the grid shows the page box so its size can
                            // be edited.
                            propertyGrid.SelectedObject = CRegBox;
                        }
                        // 异步调用ac()
                        this.BeginInvoke(new Action(ac));
                    }
                }
                finally
                {
                    _isChangingSelection = false;
                }
            }
            get
            {
                return selectObj;
            }
        }
        
        // 记录可能的类型注册
        private void RegisterSelectedObjectType(LaPaiMember selectedObject)
        {
            // Failures here are written to the console and swallowed, so a registration problem
            // never blocks a selection change.
            try {
                Type type = selectedObject.GetType();
                string typeName;
                typeName = "图元";

                // Every member type is registered under the same fixed label.
                LanguageManager.RegisterTypeForLocalization(type, typeName);
            } catch (Exception ex) {
                Console.WriteLine("类型注册失败: " + ex.Message);
            }
        }


        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (mEdit != null)
                mEdit.EndEdit();
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Middle)
            {
                // Anchor for panning; OnMouseMove applies the difference from it.
                MiddleDownPoint = e.Location;
            }

            if (e.Button == MouseButtons.Left)
            {
                // While a member is pending, the left button only sets the anchor of its placement
                // box; OnMouseUp places it.
                if (showMember != null)
                {
                    BoxPoint = FormToPoint(e.Location);
                    BoxPoint2 = BoxPoint;
                    Draw();
                }
                else
                {
                    MoveFun = null;
                    LeftDownPoint = e.Location;

                    PointF pt = FormToPoint(e.Location);//修改
                    float w = 10 / ZoomNum;
                    if (SelectObj != null)
                    {
                        // Clicking inside the current selection keeps it and starts a handle drag;
                        // GetFunc supplies the move action for the part that was hit.
                        if (!SelectObj.Select(pt, w, ZoomNum))
                        {
                            SelectObj.Sele = false;
                            // Otherwise the topmost member under the cursor is selected; if there
                            // is none, a rubber-band rectangle starts at this point.
                            SelectObj = Select_1(pt, w, ZoomNum);
                            if (SelectObj != null)
                                SelectObj.Sele = true;
                            else
                            {
                                BoxPoint = FormToPoint(e.Location);
                                BoxPoint2 = BoxPoint;
                                showMember = new LaPai_SelRect(BoxPoint, BoxPoint);
                            }
                            Draw();
                        }
                        else
                        {
                            MoveFun = SelectObj.GetFunc(pt, w);
                        }
                    }
                    else
                    {
                        SelectObj = Select_1(pt, w, ZoomNum);
                        if (SelectObj != null)
                            SelectObj.Sele = true;
                        else
                        {
                            BoxPoint = FormToPoint(e.Location);
                            BoxPoint2 = BoxPoint;
                            showMember = new LaPai_SelRect(BoxPoint, BoxPoint);
                        }
                        Draw();
                    }
                }
            }

            else if (e.Button == MouseButtons.Right)
            {
                // Right-click cancels a pending member without placing it.
                if (showMember != null)
                    ShowMember = null;
            }
        }

        /// <summary>
        /// Reassigning the same SelectedObject makes the grid read its values again after a drag.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // 提交属性更改，保持属性网格数据与图形元素一致性
            if (propertyGrid != null)
                propertyGrid.SelectedObject = propertyGrid.SelectedObject;
                
            // Only the left button puts a member down; releasing the middle button ends a pan.
            if (showMember != null && e.Button == MouseButtons.Left)
            {
                if (showMember is LaPai_SelRect)
                {
                    LaPai_SelRect l = showMember as LaPai_SelRect;
                    // Every member that the rubber band covers goes into the group; an empty
                    // result clears the band and selects nothing.
                    selectMemberS.Start(true);
                    foreach (LaPaiMember ll in MemberS)
                    {
                        if (l.IsCover(ll))
                        {
                            selectMemberS.Add(ll);
                        }
                    }

                    if (selectMemberS.Count > 0)
                    {
                        showMember = null;
                        // The group rectangle becomes the selection but is never added to MemberS,
                        // so Delete and moves act on the grouped members through it.
                        showMember = new LaPai_SizeRect(selectMemberS);
                        SelectObj = showMember;
                        SelectObj.Sele = true;
                        showMember = null;
                    }
                    else
                    {
                        showMember = null;

                    }

                    Draw();
                }
                else
                {
                    // Temporary member used only to measure the dragged box; a drag longer than 10
                    // units on either side resizes the pending member to it, while a shorter one
                    // (a plain click) keeps its own size.
                    LaPaiMember l = new LaPaiMember(BoxPoint2, BoxPoint);
                    if (l.Width > 10 || l.Heigth > 10)
                        showMember.SetPoint(BoxPoint2, BoxPoint);
                      


                    // Only real members are added; the ADD step records the new last index so undo
                    // removes the same member.
                    if (!(showMember is LaPai_SelRect) && !(showMember is LaPai_SizeRect))
                    {
                        MemberS.Add(showMember);
                        AddStep(new ADD(MemberS, showMember, MemberS.Count - 1));
                    }
                    SelectObj = showMember;
                    SelectObj.Sele = true;
                    showMember = null;
                    Draw();
                }
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Screen position of the last applied drag, in pixels, not model units.
        /// </summary>
        PointF LeftDownPoint;
        LaPaiMember selectObj = null;
        /// <summary>
        /// Handle-drag action from the selection's GetFunc; while it is set, dragging resizes or
        /// reshapes instead of moving the whole member.
        /// </summary>
        private Action<MPoint> MoveFun = null;
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Middle)//中键平移图纸
            {
                // Pans by the pixel difference since the last event; because the matrix holds
                // translation only, pixels need no scaling here.
                Matrix m = new Matrix(1, 0, 0, 1, e.X - MiddleDownPoint.X, e.Y - MiddleDownPoint.Y);
                math.Multiply(m, MatrixOrder.Prepend);
                MiddleDownPoint = e.Location;
                Draw();

            }
            else if (e.Button == MouseButtons.Left)
            {
                if (showMember != null)
                {
                    if (showMember is LaPai_SelRect)
                    {
                        LaPai_SelRect l = showMember as LaPai_SelRect;
                        l.SetEnd(FormToPoint(e.Location));
                        Draw();
                    }
                    else
                    {
                        BoxPoint = FormToPoint(e.Location);
                        // Epoint is computed before Spoint is reassigned, so Width and Heigth are
                        // read from the member while both its points are unchanged.
                        showMember.Epoint = new PointF(BoxPoint.X + showMember.Width, BoxPoint.Y + showMember.Heigth);
                        showMember.Spoint = BoxPoint;
                        Draw();
                    }
                }
                else //移动图元
                {
                    // Drag distance in model units; moves of 2 units or less are ignored so a
                    // plain click does not nudge the selection.
                    float x = (e.X - LeftDownPoint.X) / ZoomNum;
                    float y = (e.Y - LeftDownPoint.Y) / ZoomNum;
                    if (Math.Abs(x) > 2 || Math.Abs(y) > 2)
                    {
                        if (MoveFun != null)
                        {
                            MPoint l = new MPoint(x, y);
                            // MPoint is a class, so MoveFun can change l to the amount it actually
                            // used, and the anchor advances only by that much. Example: at zoom 2
                            // a 10-pixel drag gives 5; if 3 is used, the anchor moves 6 pixels and
                            // the remaining 4 carry into the next event.
                            MoveFun(l);
                            LeftDownPoint.X += l.X * ZoomNum;
                            LeftDownPoint.Y += l.Y * ZoomNum;
                            Draw();
                        }
                        else
                        {
                            if (SelectObj != null)
                            {
                                SelectObj.Move(x, y);
                                LeftDownPoint = e.Location;
                                Draw();
                            }
                        }
                    }
                }
            }
            else//鼠标滑动时
            {
                // With no button held, a pending member (for example a copy) follows the cursor at
                // its own size.
                if (showMember != null)
                {
                    PointF pt = FormToPoint(e.Location);
                    showMember.Epoint = new PointF(pt.X + showMember.Width, pt.Y + showMember.Heigth);
                    showMember.Spoint = pt;
                    Draw();
                }
                else
                {
                    // The cursor becomes the selection's handle cursor over the selection, SizeAll
                    // over any other member, and the default otherwise.
                    Cursor = Cursors.Default;
                    PointF pt = FormToPoint(e.Location);
                    float w = 10 / ZoomNum;
                    if (SelectObj != null)
                    {
                        if (SelectObj.Select(pt, w, ZoomNum))
                        {
                            Cursor = SelectObj.GetCursor(pt, w);
                        }
                        else
                        {
                            Select_2(pt, w, ZoomNum);
                        }
                    }
                    else
                    {
                        Select_2(pt, w, ZoomNum);
                    }

                }
            }
            base.OnMouseMove(e);
        }


        //点选　
        LaPaiMember Select_1(PointF pf, float w, float z)
        {
            // Searches from the end because later members are drawn on top; it returns the first
            // hit, or null when nothing is within w.
            for (int i = MemberS.Count - 1; i >= 0; i--)
            {
                if (MemberS[i].Select(pf, w, z))
                    return MemberS[i];
            }
            return null;
        }

        //鼠标滑动完成
        void Select_2(PointF pf, float w, float z)
        {
            if (Select_1(pf, w, z) != null)
                Cursor = Cursors.SizeAll;
        }

        public PointF FormToPoint(Point pt)
        {
            // Inverse of PointToForm. Example: offset (10,60) and zoom 2 map screen (30,80) to
            // model (10,10).
            return new PointF((pt.X - math.OffsetX) / ZoomNum, (pt.Y - math.OffsetY) / ZoomNum);
        }

        public Point PointToForm(PointF pt)
        {
            // Truncates to whole pixels, so a round trip through FormToPoint can lose up to one
            // pixel.
            return new Point((int)(pt.X * ZoomNum + math.OffsetX), (int)(pt.Y * ZoomNum + math.OffsetY));
        }

        public void Save(string path)//保 
        {
            FileStream f = new FileStream(path, FileMode.Create);
            // The file starts with an Int32 header, then the page box, the member count and each
            // member; each member's Write puts its own type tag first.
            inFile.WriteInt32(f, 0);

            this.CRegBox.Write(f);
            inFile.WriteInt32(f, MemberS.Count);
            foreach (LaPaiMember i in MemberS)
            {

              

                i.Write(f);

            }


            f.Close();
        }
        public void OpenFile(string path)
        {
            MemberS = new List<LaPaiMember>();
            using (FileStream f = new FileStream(path, FileMode.Open))
            {
                // The header is read only to move past it; its value is not checked.
                int a = inFile.ReadInt32(f);
                this.CRegBox = new CRegBox(f);

                int s = inFile.ReadInt32(f);
                for (int i = 0; i < s; i++)
                {
                    int a1 = inFile.ReadInt32(f);
                    // Tags 1 to 5 choose the member class whose stream constructor reads the rest
                    // of the record.
                    switch (a1)
                    {
                        case 1:
                            MemberS.Add(new LaPai_Line(f));
                            break;
                        case 2:
                            MemberS.Add(new LaPai_Rectangle(f));
                            break;
                        case 3:
                            MemberS.Add(new LaPai_String(f));
                            break;
                        case 4:
                            MemberS.Add(new LaPai_Image(f));
                            break;
                        case 5:
                            MemberS.Add(new LaPai_String1(f));
                            break;
                    }
                }
            }
            // After loading, selection and any pending member are cleared and the view is fitted
            // to the new page.
            SelectObj = null;
            showMember = null;
            ShowAll();
            Draw();
        }

        private void _KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control)
            {
                // Ctrl+C makes a copy 10 units below the original and makes it pending, so it
                // follows the cursor until a left click places it.
                if (SelectObj != null && e.KeyCode == Keys.C)//复制功能
                {
                    // LaPai_Image is tested before LaPai_Rectangle because it derives from it; the
                    // base test first would copy an image as a plain rectangle.
                    if (SelectObj is LaPai_String1)
                    {
                        LaPai_String1 l = (LaPai_String1)SelectObj;
                        LaPai_String1 ii = new LaPai_String1(new PointF(l.Spoint.X, l.Spoint.Y + 10), l.Text);
                        ii.Font = l.Font;
                        ii.StringAlignment = l.StringAlignment;
                        ShowMember = ii;
                    }
                    else if (SelectObj is LaPai_String)
                    {
                        LaPai_String l = (LaPai_String)SelectObj;
                        LaPai_String ii = new LaPai_String(new PointF(l.Spoint.X, l.Spoint.Y + 10), new PointF(l.Epoint.X, l.Epoint.Y + 10), l.Text);
                        ShowMember = ii;
                    }
                    else if (SelectObj is LaPai_Line)
                    {
                        LaPai_Line l = (LaPai_Line)SelectObj;
                        LaPai_Line ii = new LaPai_Line(new PointF(l.Spoint.X, l.Spoint.Y + 10), new PointF(l.Epoint.X, l.Epoint.Y + 10));
                        ShowMember = ii;
                    }
                    else if (SelectObj is LaPai_Image)
                    {
                        LaPai_Image l = (LaPai_Image)SelectObj;
                        LaPai_Image ii = new LaPai_Image(new PointF(l.Spoint.X, l.Spoint.Y + 10), new PointF(l.Epoint.X, l.Epoint.Y + 10));
                        // The copy shares the same Image object instead of getting a new bitmap.
                        ii.Image = l.Image;
                        ShowMember = ii;
                    }
                    else if (SelectObj is LaPai_Rectangle)
                    {
                        LaPai_Rectangle l = (LaPai_Rectangle)SelectObj;
                        LaPai_Rectangle ii = new LaPai_Rectangle(new PointF(l.Spoint.X, l.Spoint.Y + 10), new PointF(l.Epoint.X, l.Epoint.Y + 10));
                        ShowMember = ii;
                    }

                }
                else if (e.KeyCode == Keys.Z && undoS.Count > 0)//撤销，留下反向的一步用来重做
                {
                    redoS.Push(undoS.Pop().HH());
                    // Clearing the pending member also drops the selection, which may belong to a
                    // member the step just removed, and redraws.
                    ShowMember = null;
                }
                else if (e.KeyCode == Keys.Y && redoS.Count > 0)//重做
                {
                    undoS.Push(redoS.Pop().HH());
                    ShowMember = null;
                }
            }

        }










        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (SelectObj != null)
            {
                // Arrow keys nudge the selection by one model unit, so one press moves ZoomNum
                // pixels on screen.
                if (keyData == Keys.Left || keyData == Keys.Right || keyData == Keys.Up || keyData == Keys.Down)
                {
                    if (keyData == Keys.Left)
                        SelectObj.Move(-1, 0);
                    else if (keyData == Keys.Right)
                        SelectObj.Move(1, 0);
                    else if (keyData == Keys.Up)
                        SelectObj.Move(0, -1);
                    else if (keyData == Keys.Down)
                        SelectObj.Move(0, 1);
                    Draw();
                }
                else if (keyData == Keys.Delete)
                {
                    Delete();
                }
                else if (SelectObj is LaPai_String1)//用小键盘的加减控制字体大小
                {
                    LaPai_String1 l = (LaPai_String1)SelectObj;
                    if (keyData == Keys.Add || keyData == Keys.Oemplus)
                    {
                        // The font grows or shrinks by one point per key press and only shrinks
                        // while the size is above 1; the grid is then reloaded to show the new
                        // size.
                        l.Font = new Font(l.Font.FontFamily, l.Font.Size + 1, l.Font.Style);
                        propertyGrid.SelectedObject = selectObj;
                        Draw();
                    }
                    else if ((keyData == Keys.Subtract || keyData == Keys.OemMinus) && l.Font.Size > 1)
                    {
                        l.Font = new Font(l.Font.FontFamily, l.Font.Size - 1, l.Font.Style);
                        propertyGrid.SelectedObject = selectObj;
                        Draw();
                    }
                }
                // Returning false without calling the base stops arrow keys from moving focus to
                // other controls while something is selected.
                return false;
            }
            else
                return base.ProcessDialogKey(keyData);
        }

        public void Delete()//删除
        {
            // Does nothing while inline text editing is open, so the Delete key there edits text
            // instead of removing members.
            if (mEdit != null)
                return;
            if (SelectObj != null)
            {
                if (SelectObj is LaPai_SizeRect)
                {
                    // Each removal is its own undo step with the index it had just before removal.
                    // Example: [A,B,C] with group {A,C} records A at 0 and then C at 1; undo
                    // reinserts C at 1 and then A at 0, giving [A,B,C] again.
                    for (int i = 0; i < selectMemberS.Count; i++)
                    {
                        int index = MemberS.IndexOf(selectMemberS[i]);
                        if (MemberS.Remove(selectMemberS[i]))
                            AddStep(new DEL(MemberS, selectMemberS[i], index));
                    }
                    SelectObj = null;
                }
                else
                {
                    // A member already removed (Delete pressed twice) records no step.
                    int index = MemberS.IndexOf(SelectObj);
                    // Remove returns false for a member that is no longer in the list, so no step
                    // is recorded for it.
                    if (MemberS.Remove(SelectObj))
                        AddStep(new DEL(MemberS, SelectObj, index));
                    SelectObj.Sele = false;
                    SelectObj = null;
                }
                Draw();
            }
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Standard designer cleanup; components is never filled here, so only the base
            // disposal normally runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LaPaiPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LaPaiPanel";
            this.Size = new System.Drawing.Size(569, 355);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.LaPaiPanel_Paint);
            this.ResumeLayout(false);

        }


        // 添加一个标志来防止递归调用
        private bool _isChangingSelection = false;
        
        // 异步刷新属性表格
        private void ac()
        {
            // Runs later through BeginInvoke, after the selection change has finished, and skips a
            // grid that was disposed before then.
            if (propertyGrid != null && !propertyGrid.IsDisposed)
            {
                propertyGrid.Refresh();
            }
        }
        
        #endregion
    }
}
