// Stand-in for Forks.EnterpriseServices.DomainObjects2.CTuple: tuples with settable items, for serializers that need them.
using System;

namespace Forks.EnterpriseServices.DomainObjects2 {

    [Serializable]
    public class CTuple<T1, T2> {
        public CTuple() { }
        public CTuple(T1 item1, T2 item2) { Item1 = item1; Item2 = item2; }
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
    }

    [Serializable]
    public class CTuple<T1, T2, T3> : CTuple<T1, T2> {
        public CTuple() { }
        public CTuple(T1 item1, T2 item2, T3 item3) : base(item1, item2) { Item3 = item3; }
        public T3 Item3 { get; set; }
    }

    [Serializable]
    public class CTuple<T1, T2, T3, T4> : CTuple<T1, T2, T3> {
        public CTuple() { }
        public CTuple(T1 item1, T2 item2, T3 item3, T4 item4) : base(item1, item2, item3) { Item4 = item4; }
        public T4 Item4 { get; set; }
    }

    [Serializable]
    public class CTuple<T1, T2, T3, T4, T5> : CTuple<T1, T2, T3, T4> {
        public CTuple() { }
        public CTuple(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5) : base(item1, item2, item3, item4) { Item5 = item5; }
        public T5 Item5 { get; set; }
    }
}
