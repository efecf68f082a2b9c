using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using VoxelBusters.NativePlugins;
using TalroRex.Extensions;
using TalroRex.Monetization;

namespace TalroRex.Monetization {

// The BillingKit class handles all buying logic.
// It is a UniRx based wrapper around NPBinding.Billing
public class BillingKit {
	
	private IObserver<BillingKitProduct[]> m_FetchTask;		// will store the result of the product request
	private IObserver<BillingKitTransaction> m_BuyTask;		// will store the result of a product purchase
	private IObserver<BillingKitTransaction[]> m_RestoreTask; // will store the result of a product restore
    private BillingData m_BillingData;
	
	public BillingKit() {
		Billing.DidFinishRequestForBillingProductsEvent += OnDidFinishProductsRequest;
		Billing.DidFinishProductPurchaseEvent += OnDidFinishTransaction;
		Billing.DidFinishRestoringPurchasesEvent += OnDidFinishRestoringPurchases;
	}
		
	// will return all the products available in the app 
	public IObservable<BillingKitProduct[]> RequestBillingProducts() {
		return Observable.Create<BillingKitProduct[]>(
			observer => {
				m_FetchTask.NullOrElse(() => {
					m_FetchTask = observer;
					NPBinding.Billing.RequestForBillingProducts(NPSettings.Billing.Products);
				}, () => {
					observer.OnError(new BillingKitAlreadyRunningException());
				});
				return Disposable.Empty;
			}
		);
	}
		
	// will try to purchase a product with the given productId
	// if transaction was successful it will send the iap_event if it is enabled
	public IObservable<BillingKitTransaction> BuyProduct(BillingKitProduct product, BillingData billingData = null) {
		return Observable.Create<BillingKitTransaction>(
			observer => {
				m_BuyTask.NullOrElse(() => {
                    billingData.NullOrElse(() => {
                        m_BillingData = new BillingData(true, BillingKitContext.Store);
                    }, () => {
                        m_BillingData = billingData;
                    });
                    m_BillingData.product = product;
					m_BuyTask = observer;
					NPBinding.Billing.IsProductPurchased(product.Product).IfOrElse(() => {
						m_BuyTask = null;
						m_BillingData = null;
						observer.OnError(new BillingProductAlreadyPurchasedException());
					}, () => {
                        NPBinding.Billing.BuyProduct(product.Product);
					});
				}, () => {
					observer.OnError(new BillingKitAlreadyRunningException());
				});
				return Disposable.Empty;
			}
		);
	}
		
	// restores all products which have been bought so far
	public IObservable<BillingKitTransaction[]> RestoreProducts() {
		return RequestBillingProducts().SelectMany(_ => { // requests the products before restoring
			return Observable.Create<BillingKitTransaction[]>(
				observer => {
					m_RestoreTask.NullOrElse(() => {
						m_RestoreTask = observer;
						NPBinding.Billing.RestorePurchases();
					}, () => {
						observer.OnError(new BillingKitAlreadyRunningException());
					});
					return Disposable.Empty;
				}
			);
		});
	}
		
	// will buy a product with the given productId
	public IObservable<BillingKitTransaction> BuyProductWithId(string productId, BillingData billingData = null) {
		return GetProductWithId(productId).SelectMany(product => {
			if(product != null) {
                Debug.Log("Product Found");
                return BuyProduct(product, billingData);
            } else {
                Debug.Log("Product Not Found");
                return Observable.Throw<BillingKitTransaction>(new Exception());
            }
		});
	}	
		
    // returns if the given product was already bought 
	public bool IsProductPurchased(BillingKitProduct product) {
        return NPBinding.Billing.IsProductPurchased(product.Product);
	}

    // returns if the product with the given productId was already bought 
    public IObservable<bool> IsProductPurchasedWithId(string productId) {
        return GetProductWithId(productId).Select(product => {
            return IsProductPurchased(product);
        });
    }
	
	// will return the product with the given productId
	public IObservable<BillingKitProduct> GetProductWithId(string productId) {
		return RequestBillingProducts().Select(products => {
			return products.First(currenctProduct => {
				return currenctProduct.ProductIdentifier == productId;
			});
		});
	}
	
	// callbacks
	private void OnDidFinishProductsRequest(BillingProduct[] products, string error) {
		m_FetchTask.NotNull(() => {
			error.NullOrElse(() => {
				var mappedProducts = products.FlatMap(it => new BillingKitProduct(it));
				m_FetchTask.OnNext(mappedProducts);
				m_FetchTask.OnCompleted();
			}, () => {
				m_FetchTask.OnError(new Exception(error));
			});
		});
        m_FetchTask = null;
	}

	// logs the iap via AnalyticsEvent.IAPTransaction
	private void OnDidFinishTransaction(BillingTransaction transaction) {
		m_BuyTask.NotNull(() => {
			transaction.NotNullOrElse(() => {
				// on transaction success post transaction
				if(transaction.VerificationState == eBillingTransactionVerificationState.SUCCESS) {
					if(transaction.TransactionState == eBillingTransactionState.PURCHASED) {
                        m_BillingData.sendIapEvent.If(() => {
#if UNITY_ANALYTICS
                        UnityEngine.Analytics.AnalyticsEvent.IAPTransaction(
                            m_BillingData.billingKitContext.value,                                                         //context
                            m_BillingData.product.Price,                                                                 //productPrice
                            m_BillingData.product.ProductIdentifier,                                                     //productIdentifier
                            m_BillingData.itemType,                                                                       //itemType
                            m_BillingData.level,                                                                          //level
                            transaction.TransactionIdentifier,                                                           //transactionID
                            m_BillingData.iapData                                                                        //data
                        );
#endif
                        });
						m_BuyTask.OnNext(new BillingKitTransaction(transaction));
						m_BuyTask.OnCompleted();
						return;
					}
				}
				m_BuyTask.OnError(new Exception(transaction.Error));
			}, () => {
				m_BuyTask.OnError(new Exception("Billing Transaction unkown error"));
			});
		});
		m_BuyTask = null;
        m_BillingData = null;
	}

	private void OnDidFinishRestoringPurchases(BillingTransaction[] transactions, string error) { 
		m_RestoreTask.NotNull(() => {
			error.NullOrElse(() => {
				transactions.NotNullOrElse(() => {
					var mappedTransactions = transactions.FlatMap(it => new BillingKitTransaction(it));
					m_RestoreTask.OnNext(mappedTransactions);
					m_RestoreTask.OnCompleted();
				}, () => {
					m_RestoreTask.OnError(new Exception("Billing Transaction unkown error"));
				});
			}, () => {
				m_RestoreTask.OnError(new Exception(error));
			});
            m_RestoreTask = null;
		});
        m_RestoreTask = null;
	} 

    public class BillingData {
        public BillingKitContext billingKitContext;
        public BillingKitProduct product;
        public bool sendIapEvent = true;
        public string itemType;
        public string level;
        public IDictionary<string, object> iapData;

        public BillingData (bool sendIapEvent, BillingKitContext BillingKitContext, string itemType = null, string level = null, IDictionary<string, object> iapData = null) {
            this.sendIapEvent = sendIapEvent;
            this.billingKitContext = BillingKitContext;
            this.itemType = itemType;
            this.level = level;
            this.iapData = iapData;
        }
    }

}

}
