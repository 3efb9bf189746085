/*
 * Attribute giving a model property a caption, used when a template sets none.
 */
using System;

namespace GarlaLin.Attributes
{
    public class QuasaliaPrintNameAttribute : Attribute
    {
        public string Name { get; private set; }

        public QuasaliaPrintNameAttribute(string name)
        {
            Name = name;
        }
    }
}
