/*
 * Serializable entity classes for the tests, nested as organization, departments, employees and
 * addresses. The Serializable attribute lets the binary serialization tests round-trip them, and
 * the employee's Note carries the NotCompare attribute.
 */
using System;
using System.Collections.Generic;

namespace Microsoft.Common.Tests
{
    [Serializable]
    public class Addr
    {
        public string City { get; set; }
    }

    [Serializable]
    public class Emp
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Age { get; set; }
        public string Status { get; set; }
        public int DeptId { get; set; }
        public Addr Addr { get; set; }
        [NotCompare]
        public string Note { get; set; }
    }

    [Serializable]
    public class Dept
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<Emp> Emps { get; set; }
    }

    [Serializable]
    public class Org
    {
        public string Name { get; set; }
        public List<Dept> Depts { get; set; }
    }
}
