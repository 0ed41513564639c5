using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DrawShape;

namespace DrawShapeExample
{
    internal static class Program
    {
        /// <summary>
        /// Arguments: output file, segment lengths, point coordinates, e.g.
        /// "out.jt 300,200,150 0,0,300,0,300,200,450,200" (one length per segment, x,y per point).
        /// Opens the diagram built from them; every edited label prints the lengths and the text
        /// form and saves the diagram to the output file.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string[] cd = args[1].Split(',');
            float[] zb = args[2].Split(',').Select(float.Parse).ToArray();
            BarDiagram jt = CreateJtu.CreateJtu_point(cd, zb, Enumerable.Repeat("", zb.Length / 2).ToArray(), null);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(BarDiagram.OpenWindow(jt, (d, flag) =>
            {
                Console.WriteLine(string.Join(",", d.GetCD()));
                Console.WriteLine(d.GetStr());
                File.WriteAllBytes(args[0], BarDiagram.WriteData(d));
            }));
        }
    }
}
