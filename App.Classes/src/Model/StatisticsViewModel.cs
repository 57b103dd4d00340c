/*
 * Builds fixed series of weight values with date labels: daily points for type 0 and monthly
 * points for any other type. History holds one point, and the view model fills Data only in its
 * constructor.
 */
using System.Collections.Generic;

namespace App.Classes.Model
{
   /// <summary>
   /// Date is a display label, not a parsed date, so point order is list order.
   /// </summary>
   public class History
    {
        public string Date { get; set; }
        public double Weight { get; set; }
       
        public History(string Date,double Weight)
        {
            this.Date = Date;
            this.Weight = Weight;
        }

    }
    public class StatisticsViewModel
    {
       public List<History> Data { get; set; }
        public StatisticsViewModel(int type = 0)
        {
            // Type 0, the default, gives eight daily points rising from 8.1 to 10.1; any other
            // value, e.g. 1 or -1, gives three monthly points.
            if(type == 0)
            {
                Data = new List<History>()
                {
                    new History("13-march",8.1),
                     new History("14-march",8.4),
                     new History("15-march",8.9),
                     new History("16-march",9),
                     new History("17-march",9.3),
                     new History("18-march",9.5),
                     new History("19-march",9.8),
                     new History("20-march",10.1)
                };
                
            }
            else
            {
                Data = new List<History>()
                {
                    new History("01-2018",10.1),
                     new History("02-2018",11.3),
                     new History("03-2018",8.9)
                };
            }
            
        }

    }
}
