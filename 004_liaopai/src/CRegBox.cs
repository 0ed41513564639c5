/*
 * Holds the plate's size in drawing units, 3.93701 per millimetre, with a default of 150 by 100
 * mm. Write and the FileStream constructor store and read the two floats in the same order, width
 * then height. mmWidth and mmHeigth show the size to the property grid in whole millimetres.
 */
using System;
using System.IO;

namespace liaopai
{
    /// <summary>
    /// 料牌的板面，width、height 为绘图单位（每毫米 3.93701）
    /// </summary>
    public class CRegBox
    {
        [System.ComponentModel.Browsable(false)]
        public float width;
        [System.ComponentModel.Browsable(false)]
        public float height;

        public CRegBox()
        {
            width = 150 * 3.93701F;
            height = 100 * 3.93701F;
        }

        public CRegBox(FileStream f) // 读取函数
        {
            width = inFile.ReadFloat(f);
            height = inFile.ReadFloat(f);
        }

        public void Write(FileStream f)
        {
            inFile.WriteFloat(f, width);
            inFile.WriteFloat(f, height);
        }

        [System.ComponentModel.DisplayName("1、宽度(mm)"), System.ComponentModel.Category("板面")]
        public int mmWidth
        {
            // Setting 150 stores 590.55, and reading rounds it back to 150; a negative value is
            // stored as its absolute value.
            get { return (int)Math.Round(width / 3.93701F); }
            set { width = Math.Abs(value) * 3.93701F; }
        }

        [System.ComponentModel.DisplayName("2、高度(mm)"), System.ComponentModel.Category("板面")]
        public int mmHeigth
        {
            get { return (int)Math.Round(height / 3.93701F); }
            set { height = Math.Abs(value) * 3.93701F; }
        }
    }
}
