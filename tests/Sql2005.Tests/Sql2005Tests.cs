/*
 * Tests the SQL paging helpers against MSdbms rows whose Dbms_id runs from 1 to 8. Ids reads a
 * page through SelectHelper.Read and takes each row's Dbms_id by reflection, so one helper serves
 * every row type. The test row classes carry [Select] attributes that choose the columns, the
 * filtered table, the sort and its direction. Other tests run the program's entry point and check
 * GetCount, the parameters PropertyHelper builds, and Singleton.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Sql2005.Framework;
using Sql2005.Framework.Attributes;
using Sql2005.Framework.Library;
using Sql2005.Test.Model;
using Xunit;

namespace Sql2005.Tests
{
    [Select("Dbms_id", "MSdbms where Dbms_id > @Dbms_id", "Dbms_id", "Desc")]
    public class DescendingDbms { public int Dbms_id { get; set; } }

    [Select("Dbms_id,Version", "MSdbms where Dbms_id > @Dbms_id")]
    public class UnsortedDbms
    {
        public int Dbms_id { get; set; }
        /// <summary>
        /// The read leaves this initializer in place when the Version column is null.
        /// </summary>
        public string Version { get; set; } = "unknown";
    }

    public class Lonely
    {
        /// <summary>
        /// This is static, so it counts every construction in the process, and the singleton test
        /// needs it to stay 1.
        /// </summary>
        public static int Made;
        Lonely() { Made++; }
    }

    /// <summary>Runs against the stand-in SQL Server and stubs/msdb.sql's MSdbms rows 1 to 8.</summary>
    public class Sql2005Tests
    {
        static int[] Ids<T>(PagerParam pager, int above) where T : new()
        {
            return SelectHelper.Read<T>(pager, new MSdbmsParameter { Dbms_id = above })
                .Select(row => (int)typeof(T).GetProperty("Dbms_id").GetValue(row)).ToArray();
        }

        [Fact]
        public void ProgramPrintsCountsAndPages()
        {
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            // With empty input, any console read hits end of input at once instead of waiting.
            Console.SetIn(new StringReader(""));
            typeof(MSdbms).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            string[] lines = output.ToString().Split(Environment.NewLine);
            Assert.Equal("查所有 共计8", lines[0]);
            Assert.Equal("Dbms_id:8\t Dbms:Microsoft Jet\t Version:\t", lines[8]);
            Assert.Equal("1 2 3 4 5 6 7 8 2 3 4 5 6", string.Join(" ",
                lines.Where(line => line.StartsWith("Dbms_id:")).Select(line => line.Split('\t')[0].Substring(8))));
            Assert.Equal("id大于1的共计:\t 7 \t条记录", lines[16]);
        }

        [Fact]
        public void ReadTakesAMiddlePageInSortOrder()
        {
            // Start 2 and Limit 3 ask for RowNumber 3 to 5 of 8, 7, …, 1, which are 6, 5 and 4.
            Assert.Equal(new[] { 6, 5, 4 }, Ids<DescendingDbms>(new PagerParam { Start = 2, Limit = 3 }, 0));
        }

        [Fact]
        public void ReadPagesAnUnsortedSelectionAndGivesNoRowsForLimitZero()
        {
            // There is no sort order, so the ids are sorted before comparing.
            Assert.Equal(Enumerable.Range(1, 8), Ids<UnsortedDbms>(new PagerParam { Limit = 20 }, 0).OrderBy(id => id));
            // RowNumber 7 to 11 of 8 rows leaves 2.
            Assert.Equal(2, Ids<UnsortedDbms>(new PagerParam { Start = 6, Limit = 5 }, 0).Distinct().Count());
            // PageFirst 3 is above PageLast 2, which makes the between range empty.
            Assert.Empty(Ids<MSdbms>(new PagerParam { Start = 2, Limit = 0 }, 0));
        }

        [Fact]
        public void GetCountCountsTheFilteredSelectionAsInt()
        {
            // Ids 6, 7 and 8 pass, and the boxed result equals 3 because count(*) is an int.
            Assert.Equal(3, SelectHelper.GetCount<MSdbms>(new PagerParam(), new MSdbmsParameter { Dbms_id = 5 }));
        }

        [Fact]
        public void GetValueNamesTypesAndFillsParametersPerType()
        {
            Assert.Equal("@Dbms_id", PropertyHelper.GetValue(new MSdbmsParameter()).Single().ParameterName);
            SqlParameter[] parameters = PropertyHelper.GetValue(
                new { Id = 7, Name = "x", Since = new DateTime(2005, 11, 7), Maybe = (int?)null });
            Assert.Equal(new[] { "@Id", "@Name", "@Since", "@Maybe" }, parameters.Select(p => p.ParameterName));
            Assert.Equal(new[] { SqlDbType.Int, SqlDbType.VarChar, SqlDbType.DateTime, SqlDbType.VarChar },
                parameters.Select(p => p.SqlDbType));
            Assert.Equal(new object[] { 7, "x", new DateTime(2005, 11, 7), null }, parameters.Select(p => p.Value));
            // A byte property filters the same way as the int one.
            Assert.Equal(3, SelectHelper.GetCount<MSdbms>(new PagerParam(), new { Dbms_id = (byte)5 }));
        }

        [Fact]
        public void SetValueLeavesThePropertyDefaultForNullColumns()
        {
            // Ids 7 and 8 pass the filter, and row 8's null Version keeps "unknown".
            Assert.Equal(new[] { "3.0", "unknown" }, SelectHelper.Read<UnsortedDbms>(new PagerParam { Limit = 5 },
                new MSdbmsParameter { Dbms_id = 6 }).OrderBy(row => row.Dbms_id).Select(row => row.Version));
        }

        [Fact]
        public void SingletonMakesOneInstanceThroughAPrivateConstructor()
        {
            Assert.Same(Singleton<Lonely>.Instance, Singleton<Lonely>.Instance);
            Assert.Equal(1, Lonely.Made);
        }
    }
}
