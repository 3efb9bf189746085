using System;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// A user with his employee, department and accounting unit, as the central B3 sends them.
    /// </summary>
    [Serializable]
    public class EmpInfoTable : QUASALIA.B3Frameworks.BO.Base
    {
        public long User_ID { get; set; }
        public string User_Name { get; set; }
        public long Domain_ID { get; set; }
        public long Employee_ID { get; set; }
        public string Employee_Name { get; set; }
        public long? Department_ID { get; set; }
        public string Department_Name { get; set; }
        public long? AccountingUnit_ID { get; set; }
        public string AccountingUnit_Name { get; set; }
        public string Role { get; set; }
    }
}
