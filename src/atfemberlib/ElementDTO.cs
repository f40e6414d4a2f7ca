using System;
using System.Collections.Generic;

namespace atfemberlib
{
    public class ElementDTO
    {
        public ElementDTO()
        {
            Children = new List<ElementDTO>();
            Path = new int[0];
        }
        public String Identifier { get; set; }
        public List<ElementDTO> Children { get; set; }

        /// <summary>
        /// Numbers of the element and its parents, from the root.
        /// </summary>
        public int[] Path { get; set; }

        /// <summary>
        /// Glow application tag of the qualified form of the element (Glow.QualifiedNode, Glow.QualifiedParameter, Glow.QualifiedFunction).
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Glow parameter type (1 integer, 2 real, 3 string, 4 boolean) and value as text, for parameters.
        /// </summary>
        public int ParameterType { get; set; }
        public String Value { get; set; }
    }
}
