using System;

namespace Grand
{
    /// <summary>
    /// 调整顶点间距，使每一段都放得下文字
    /// </summary>
    public class VertexSpacing
    {
        public VertexSpacing(Vertex[] vertices)
        {
            throw new NotImplementedException();
        }

        public void Apply()
        {
            throw new NotImplementedException();
        }
    }
}
