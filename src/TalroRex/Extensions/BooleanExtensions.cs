/*
 * Lets a bool choose which callback runs, so branches can be written as expression calls. In the
 * OrElse forms exactly one lambda runs; If and IfNot run nothing when their test fails.
 */
using System;

namespace TalroRex.Extensions {

	public static class BooleanExtensions {

		public static void If(this bool value, Action trueLambda) {
			if(value) {
				trueLambda();
			}
		}

        public static void IfNot(this bool value, Action trueLambda) {
            if(!value) {
                trueLambda();
            }
        }

		public static void IfOrElse(this bool value, Action trueLambda, Action falseLambda) {
			if(value) {
				trueLambda();
			} else {
				falseLambda();
			}
		}

        /// <summary>
        /// trueLambda runs when the value is false; the first lambda always follows the negated
        /// condition.
        /// </summary>
        public static void IfNotOrElse(this bool value, Action trueLambda, Action falseLambda) {
            if(!value) {
                trueLambda();
            } else {
                falseLambda();
            }
        }

	}

}
