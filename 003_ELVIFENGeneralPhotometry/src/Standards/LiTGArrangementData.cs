using System;
using System.Collections.Generic;
using System.Linq;

namespace ELVIFEN.GeneralPhotometry.Standards
{
    public struct LiTGArrangementData
    {
        public double k;
        public double b_h;
        public double x1_h;
        public int m;

        public double a_h;
        public double y1_h;
        public int n;

        public static LiTGArrangementData[] kvalues = new LiTGArrangementData[]
        {
            new LiTGArrangementData { k=0.6,  b_h=0.975, x1_h=0.488,m=1, a_h=1.56,  y1_h=0.33,  n=2 },
            new LiTGArrangementData { k=0.8,  b_h=1.3,   x1_h=0.3,  m=2, a_h=2.08,  y1_h=0.525, n=2 },
            new LiTGArrangementData { k=1.0,  b_h=1.625, x1_h=0.4,  m=2, a_h=2.6,   y1_h=0.4,   n=3 },
            new LiTGArrangementData { k=1.25, b_h=2.031, x1_h=0.5,  m=2, a_h=3.25,  y1_h=0.425, n=4 },
            new LiTGArrangementData { k=1.5,  b_h=2.438, x1_h=0.419,m=3, a_h=3.9,   y1_h=0.525, n=4 },
            new LiTGArrangementData { k=2.0,  b_h=3.25,  x1_h=0.525,m=3, a_h=5.2,   y1_h=0.5,   n=5 },
            new LiTGArrangementData { k=2.5,  b_h=4.063, x1_h=0.531,m=4, a_h=6.5,   y1_h=0.475, n=7 },
            new LiTGArrangementData { k=3.0,  b_h=4.875, x1_h=0.538,m=5, a_h=7.8,   y1_h=0.575, n=8 },
            new LiTGArrangementData { k=4.0,  b_h=6.5,   x1_h=0.475,m=7, a_h=10.4,  y1_h=0.565, n=10 },
            new LiTGArrangementData { k=5.0,  b_h=8.125, x1_h=0.563,m=8, a_h=13,    y1_h=0.5,   n=13 },
        };

        public static LiTGArrangementData GetData(double k)
        {
            LiTGArrangementData thedata = kvalues.First();
            List<double> diffs = new List<double>();
            for (int idx = 0; idx < kvalues.Length; idx++)
            {
                diffs.Add(Math.Abs(kvalues[idx].k - k));             
            }
            var mindiff = diffs.Min();
            int minidx = 0;            
            minidx = diffs.IndexOf(mindiff);
            if (mindiff>=0 && minidx<kvalues.Length)
            {
                thedata = kvalues[minidx];
            }
            else
            {
                System.Diagnostics.Debugger.Break();
            }
            return thedata;
        }
    }
   
}
