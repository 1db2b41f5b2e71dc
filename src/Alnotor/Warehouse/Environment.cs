using System;

namespace Alnotor.Warehouse
{
    /// <summary>
    /// Описание конфигурации склада: автор, дата изменения, комментарий.
    /// Хранится в файле Alnotor.Warehouse.Environment.xml (корень &lt;Environment&gt;).
    /// </summary>
    public class Environment
    {
        public string OwnerUserName { get; set; }

        public DateTime LastUpdate { get; set; }

        public string Comment { get; set; }
    }
}
