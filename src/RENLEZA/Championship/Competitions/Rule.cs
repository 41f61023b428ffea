/*
 * Abstract base for competition rules that fixes a rule's type at construction, leaves the name to
 * subclasses and formats itself through Utility.ToDefaultString.
 */
using System;
using Utility = Network.Utility;

namespace RENLEZA.Championship.Competitions {

    [Serializable]
    public abstract class Rule {

        public readonly RuleType type;

        public abstract string Name { get; }

        /// <summary>
        /// Being private, this constructor cannot be chained from subclasses, so each must pass a
        /// RuleType through the protected one.
        /// </summary>
        private Rule() {
        }

        protected Rule(RuleType ruleType) {
            type = ruleType;
        }

        public override string ToString() {
            return Utility.ToDefaultString(this);
        }
    }
}
