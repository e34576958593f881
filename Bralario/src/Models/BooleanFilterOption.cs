/*
 * Three-state filter option: null means the filter is off, while true and false both filter.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using System;

namespace Bralario.Models {
    public class BooleanFilterOption : FilterOption {
        public BooleanFilterOption() : base() { FilterType = Constants.FilterTypes.Boolean; }
        /// <summary>
        /// Unlike the other option types, the default minimum product level here is the literal
        /// 300.
        /// </summary>
        public BooleanFilterOption(int entityType, long minimumProductLevel = 300) : base(entityType, minimumProductLevel) { FilterType = Constants.FilterTypes.Boolean; }
        public bool? Value { get; set; }

        public override bool HasValue {
            get {
                return Value.HasValue;
            }
        }
    }
}
