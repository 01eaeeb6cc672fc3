/*
 * Maps rows of MSdbms to objects and carries the filter used to query it. The attribute's where
 * clause compares Dbms_id with @Dbms_id, which is the name of MSdbmsParameter's only property.
 */
using System;
using Sql2005.Framework.Attributes;
using Sql2005.Framework;

namespace Sql2005.Test.Model
{
    [Sql2005.Framework.Attributes.SelectAttribute(@"
            Dbms_id,Dbms,Version
        ", @"
            MSdbms where Dbms_id > @Dbms_id
        ", @"
            Dbms_id
        ", @"
            Asc
    ")]
    public class MSdbms
    {
        /// <summary>
        /// 数据库类型主键
        /// </summary>
        public int Dbms_id { get; set; }
        public string Dbms { get; set; }
        public string Version { get; set; }
    }
    public class MSdbmsParameter
    {
        /// <summary>
        /// 数据库类型主键
        /// </summary>
        public int Dbms_id { get; set; }

    }
}
