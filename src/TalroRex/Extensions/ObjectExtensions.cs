/*
 * Null checks written as extension calls on any object. Because extension methods are static,
 * calling them on a null reference does not throw, which lets wrappers such as BillingKitProduct
 * guard their property reads. Value types arrive boxed, so they are never null.
 */
using System;

namespace TalroRex.Extensions {

	public static class ObjectExtensions {

		public static void NotNull(this object value, Action trueLambda) {
			if(value != null) {
				trueLambda();
			}
		}

        public static void NotNullOrElse(this object value, Action trueLambda, Action falseLambda) {
            if(value != null) {
                trueLambda();
            } else {
                falseLambda();
            }
        }

        public static void Null(this object value, Action trueLambda) {
            if(value == null) {
                trueLambda();
            }
        }

        public static void NullOrElse(this object value, Action trueLambda, Action falseLambda) {
            if(value == null) {
                trueLambda();
            } else {
                falseLambda();
            }
        }

	}

}
