/*
 * Attribute carrying one string, stored in the public name field.
 */
using System;

namespace SylaTec
{
    public class th_CssClassAttribute : Attribute
    {
        public string name;

        public th_CssClassAttribute(string name)
        {
            this.name = name;
        }
    }
}
