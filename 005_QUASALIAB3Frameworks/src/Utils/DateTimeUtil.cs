/*
 * Builds a query expression that moves a date into the current year, for example to compare
 * birthdays with today. The expression produces SQL only through the visitor in Accept:
 * DATEADD(year, DATEDIFF(year, d, GETDATE()), d), with the wrapped date expression visited twice.
 * Build is not supported.
 */
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System;

namespace QUASALIA.B3Frameworks.Utils
{
    public static class DateTimeUtil
    {
        public static IDQExpression CreateCurrentYearBirthdayDateExpression(IDQExpression birthdayDate)
        {
            return new CurrentYearBirthdayDateExpression(birthdayDate);
        }

        [Serializable]
        class CurrentYearBirthdayDateExpression : IDQExpression
        {
            IDQExpression mDateExpression;

            public CurrentYearBirthdayDateExpression(IDQExpression dateExpression)
            {
                this.mDateExpression = dateExpression;
            }

            public Forks.EnterpriseServices.SqlDoms.ISqlDom Build(Forks.EnterpriseServices.DomainObjects2.JoinManager joinMan)
            {
                throw new NotSupportedException();
            }

            public Type ExpressionType
            {
                get { return typeof(System.DateTime); }
            }

            public void ResolveJoin(Forks.EnterpriseServices.DomainObjects2.JoinManager joinMan)
            {
                // Join resolution is forwarded so that columns used by the wrapped date get
                // joined.
                mDateExpression.ResolveJoin(joinMan);
            }

            public object Clone()
            {
                // Cloning deep-copies the wrapped expression, which must implement ICloneable or
                // the cast throws.
                return new CurrentYearBirthdayDateExpression((IDQExpression)((ICloneable)this.mDateExpression).Clone());
            }

            public void Accept(IDQueryDomVisitor visitor)
            {
                //DATEADD(year, DATEDIFF ( year , '1979-10-19 00:00:00.000', GETDATE()), '1979-10-19 00:00:00.000')
                visitor.VisitLiteral(new DQLiteralExpression("DATEADD(year,DATEDIFF(year,", typeof(string)));
                // The wrapped date is emitted once as DATEDIFF's start and again as DATEADD's
                // base. A date in year Y, evaluated in year Z, gets Z minus Y years added and
                // keeps its month and day.
                mDateExpression.Accept(visitor);
                visitor.VisitLiteral(new DQLiteralExpression(",GETDATE()),", typeof(string)));
                mDateExpression.Accept(visitor);
                visitor.VisitLiteral(new DQLiteralExpression(")", typeof(string)));
            }
        }
    }
}
