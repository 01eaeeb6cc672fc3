/*
 * Counts the MSdbms rows with Dbms_id above -1, reads them back with a page whose Limit equals
 * that count, and prints each row. It then prints a five-row first page of rows with Dbms_id above
 * 1, followed by the count for that same filter.
 */
using System;
using Sql2005.Test.Model;
using Sql2005.Framework;

namespace Sql2005.Test
{
    class Program
    {
        static void Main(string[] args)
        {
            PagerParam pager = new PagerParam();
            // GetCount's result is cast to int so it can be printed and reused as the next page's
            // Limit.
            int totals = (int)SelectHelper.GetCount<MSdbms>(pager, new MSdbmsParameter() { Dbms_id = -1 });
            System.Console.WriteLine("查所有 共计" + totals);
            PagerParam allRowsPage = new PagerParam
            {

                Start = 0,
                Limit = totals

            };
            foreach (MSdbms row in SelectHelper.Read<MSdbms>(allRowsPage, new MSdbmsParameter() { Dbms_id = -1 }))
            {

                System.Console.WriteLine(String.Format("Dbms_id:{0}\t Dbms:{1}\t Version:{2}\t", row.Dbms_id, row.Dbms, row.Version));

            }
            System.Console.WriteLine("*****************************");
            System.Console.WriteLine("按条件(id大于1)查第一页 5个/每页");
            PagerParam firstPage = new PagerParam
            {

                Start = 0,
                Limit = 5

            };
            foreach (MSdbms row in SelectHelper.Read<MSdbms>(firstPage, new MSdbmsParameter() { Dbms_id = 1 }))
            {

                System.Console.WriteLine(String.Format("Dbms_id:{0}\t Dbms:{1}\t Version:{2}\t", row.Dbms_id, row.Dbms, row.Version));

            }
            System.Console.WriteLine(String.Format("id大于1的共计:\t {0} \t条记录", SelectHelper.GetCount<MSdbms>(new PagerParam(), new MSdbmsParameter() { Dbms_id = 1 })));
            // Waits for console input so the output stays visible before the program exits.
            System.Console.Read();
        }
    }

   
 
}
