/*
 * A parameter with a free-text category; each constructor passes the name or identifier, index and
 * alias to the base Parameter and only adds Category.
 */
namespace BelbeZa.MotionBench.Devices.Domain
{
    public class CategorizedParameter : Parameter
    {
        public CategorizedParameter()
        { }

        public CategorizedParameter(string name, string category, int? index = null, string alias = null)
            : base(name, index, alias)
        {
            this.Category = category;
        }

        public CategorizedParameter(ParameterIdentifier identifier, string category, int? index = null, string alias = null)
            : base(identifier, index, alias)
        {
            this.Category = category;
        }

        public string Category { get; set; }
    }
}
