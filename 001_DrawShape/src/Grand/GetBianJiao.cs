using System;
using System.Collections.Generic;
using System.Drawing;

namespace Grand
{
    /// <summary>
    /// 由折线求每一段的方向、画出的长度和文字
    /// </summary>
    public class GetBianJiao
    {
        public GetBianJiao(List<PointF> points, string[] cd)
        {
            throw new NotImplementedException();
        }

        public void GetBJJG(List<object[]> result)
        {
            throw new NotImplementedException();
        }
    }
}
