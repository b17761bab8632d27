using System;
using System.IO;
using System.Reflection;
using System.Web;

using System.Windows.Forms;

using System.Collections;


namespace DtoRest {
	//  this class executes http methods, with or without credentials
	class SwddHttpClient {
		/// <summary>
		/// Holds no state; each call runs the given method directly, so one instance can be shared.
		/// </summary>
		public SwddHttpClient() {
		}

		//wrappers that takes a username/password
		public void executeAuthMethod(HttpMethod method, String username, String password) {
			method.execute(username, password);
		}

		/// <summary>
		/// Sends without credentials; any cookies from earlier responses are still attached, since
		/// all requests share one container.
		/// </summary>
		public void executeMethod(HttpMethod method) {
			method.execute();
		}
	}	//  end of class SwddHttpClient

} // end of namespace

	/// <summary>
	/// Collection helpers that reach members by name through reflection, so they work on any
	/// ICollection exposing Add/Contains/Remove style methods.
	/// </summary>
	public class SupportClass
	{
	    /// <summary>
	    /// Writes only the stack trace, not the message; the stream is flushed so the text appears
	    /// at once.
	    /// </summary>
	    public static void WriteStackTrace(System.Exception throwable, System.IO.TextWriter stream)
	    {
	        stream.Write(throwable.StackTrace);
	        stream.Flush();
	    }
	    [Serializable]
	    public class HashSetSupport : System.Collections.ArrayList, SupportClass.SetSupport
	    {
	        
	        public HashSetSupport() 
	        {
	        }
	        
	        public HashSetSupport(System.Collections.ICollection c) 
	        {
	            AddAll(c);
	        }
	        
	        public HashSetSupport(int capacity) : 
	            base(capacity)
	        {
	        }
	        
	        /// <summary>
	        /// Returns true only when the item was absent and got appended; a duplicate leaves the
	        /// list unchanged and returns false.
	        /// </summary>
	        public virtual bool Add(System.Object obj)
	        {
	            bool inSet;
	            
	            if (!(inSet = this.Contains(obj)))
	            {
	                base.Add(obj);
	            }
	            return !inSet;
	        }
	        
	        public  bool AddAll(System.Collections.ICollection c)
	        {
	            // Copies the source first so adding a collection to itself does not change it
	            // while it is being enumerated.
	            System.Collections.IEnumerator objects = (new System.Collections.ArrayList(c)).GetEnumerator();
	            bool modified = false;
	            while (objects.MoveNext())
	            {
	                if (Add(objects.Current) == true)
	                    modified = true;
	            }
	            return modified;
	        }
	        
	        /// <summary>
	        /// Shallow: the clone has a list of its own that holds the same elements as this set.
	        /// </summary>
	        override public System.Object Clone()
	        {
	            return new HashSetSupport(this);
	        }
	    }
	    
	    /// <summary>
	    /// Support class used to handle ICollection implementation
	    /// </summary>
	    public class ICollectionSupport
	    {
	        /// <summary>
	        /// A Collection wrapper for the Add method
	        /// </summary>
	        /// <param name="c">A Collection instance</param>
	        /// <param name="obj">An Object instance to insert</param>
	        /// <returns>True if insertion was succesfull, False otherwise</returns>
	        public static bool Add(System.Collections.ICollection c, System.Object obj)
	        {
	            bool added = false;
	            
	            try
	            {
	                // The lowercase lookup is a fallback for collections that name the method
	                // "add"; if neither exists, Invoke on null throws.
	                System.Reflection.MethodInfo methodInfo = c.GetType().GetMethod("Add");
	                if (methodInfo == null)
	                    methodInfo = c.GetType().GetMethod("add");
	                // IList.Add returns the new item's index, a set's Add whether the item was new,
	                // and a void Add nothing.
	                System.Object result = methodInfo.Invoke(c, new object[]{obj});
	                
	                if (result is bool ? (bool) result : result == null || (int) result >= 0)
	                    added = true;
	            }
	            catch (System.Exception throwable)
	            {
	                throw throwable;
	            }
	            
	            return added;
	        }
	        
	        /// <summary>
	        /// A Collection helper method to add all of the Collection methods
	        /// </summary>
	        /// <param name="target">A Collection instance</param>
	        /// <param name="c">An class that implements the ICollection interface</param>
	        /// <returns>true</returns>
	        public static bool AddAll(System.Collections.ICollection target, System.Collections.ICollection c)
	        {
	            System.Collections.IEnumerator objects = (new System.Collections.ArrayList(c)).GetEnumerator();
	            bool added = false;
	            try
	            {
	                // "addAll" is tried first and its bool result is returned as is; otherwise
	                // each item goes through Add.
	                System.Reflection.MethodInfo methodInfo = target.GetType().GetMethod("addAll");
	                
	                if(methodInfo != null)
	                {
	                    added = (bool)(methodInfo.Invoke(target, new object[]{c}));
	                }
	                else
	                {
	                    while(objects.MoveNext())
	                        added = Add(target, objects.Current) || added;
	                }
	            }
	            catch (System.Exception throwable)
	            {
	                throw throwable;
	            }
	            
	            return added;
	        }
	        
	        /// <summary>
	        /// This method executes the Clear method for all the collections
	        /// </summary>
	        /// <param name="c">A Collection instance</param>
	        public static void  Clear(System.Collections.ICollection c)
	        {
	            try
	            {
	                System.Reflection.MethodInfo methodInfo = c.GetType().GetMethod("Clear");
	                if(methodInfo == null)
	                    methodInfo = c.GetType().GetMethod("clear");
	                    
	                methodInfo.Invoke(c, new System.Object[]{});
	            }
	            catch (System.Exception throwable)
	            {
	                throw throwable;
	            }
	        }
	        
	        /// <summary>
	        /// A Collection wrapper for the Contains method
	        /// </summary>
	        /// <param name="c">A Collection instance</param>
	        /// <param name="obj">An Object instance to verify</param>
	        /// <returns>True if the object is into the collection, false otherwise</returns>
	        public static bool Contains(System.Collections.ICollection c, System.Object obj)
	        {
	            bool contains = false;
	            
	            try
	            {
	                System.Reflection.MethodInfo methodInfo = c.GetType().GetMethod("Contains");
	                
	                if (methodInfo == null)
	                    methodInfo = c.GetType().GetMethod("contains");
	                    
	                contains = (bool)methodInfo.Invoke(c, new object[]{obj});
	            }
	            catch (System.Exception throwable)
	            {
	                throw throwable;
	            }
	            
	            return contains;
	        }
	        
	        /// <summary>
	        /// A Collection helper method to check every item that belongs to the Collection
	        /// </summary>
	        /// <param name="target">A Collection instance</param>
	        /// <param name="c">An class that implements the ICollection interface</param>
	        /// <returns>True if all items belongs to the collection, false otherwise</returns>
	        public static bool ContainsAll(System.Collections.ICollection target, System.Collections.ICollection c)
	        {
	            // Unlike AddAll, this enumerates c directly without copying it.
	            System.Collections.IEnumerator objects = c.GetEnumerator();
	            // Starts true, since every collection contains all of an empty one.
	            bool contains = true;
	            
	            try
	            {
	                System.Reflection.MethodInfo methodInfo = target.GetType().GetMethod("containsAll");
	                
	                if(methodInfo != null)
	                {
	                        contains = (bool)(methodInfo.Invoke(target, new object[]{c}));
	                }
	                else
	                {
	                    methodInfo = target.GetType().GetMethod("Contains");
	                
	                    // Stops at the first missing item, so the result is true only if every
	                    // item was found.
	                    while(objects.MoveNext())
	                        if(!(contains = (bool)methodInfo.Invoke(target, new object[]{objects.Current})))
	                            break;
	                }
	            }
	            catch (System.Exception throwable)
	            {
	                throw throwable;
	            }
	            
	            return contains;
	        }
	        
	        /// <summary>
	        /// A Collection helper method that removes an object from the collection if it exists
	        /// </summary>
	        /// <param name="c">A Collection instance</param>
	        /// <param name="obj">An Object instance to remove</param>
	        /// <returns>True if the item was removed, false otherwise</returns>
	        public static bool Remove(System.Collections.ICollection c, System.Object obj)
	        {
	            bool removed = false;
	            try
	            {
	                // A lowercase "remove" reports by its own bool result whether the item was removed.
	                System.Reflection.MethodInfo methodInfo = c.GetType().GetMethod("remove");
	                
	                if (methodInfo != null)
	                {
	                    removed = true.Equals(methodInfo.Invoke(c, new object[]{obj}));
	                }
	                else
	                {
	                    // Contains is checked before Remove because Remove returns void here, and
	                    // the result reports whether the item was present.
	                    methodInfo = c.GetType().GetMethod("Contains");
	                    removed = (bool)methodInfo.Invoke(c, new object[]{obj});
	                    
	                    methodInfo = c.GetType().GetMethod("Remove");
	                    methodInfo.Invoke(c, new object[]{obj});
	                }
	            }
	            catch (System.Exception throwable)
	            {
	                throw throwable;
	            }
	            
	            return removed;
	        }
	        
	        /// <summary>
	        /// A helper  method that removes all items that exist in the collection
	        /// </summary>
	        /// <param name="c">A Collection to determine the items to remove</param>
	        /// <param name="target">A target Collection from which to remove the items</param>
	        /// <returns>true</returns>
	        public static bool RemoveAll(System.Collections.ICollection target, System.Collections.ICollection c)
	        {
	            // The items are copied before removing so the loop still works when target and c
	            // are the same collection.
	            System.Collections.ArrayList itemsToRemove = ICollectionSupport.ToArrayList(c);
	            System.Collections.IEnumerator objects = itemsToRemove.GetEnumerator();
	            
	            try
	            {
	                System.Reflection.MethodInfo methodInfo = target.GetType().GetMethod("removeAll");
	                
	                if (methodInfo != null)
	                {
	                    methodInfo.Invoke(target, new Object[]{itemsToRemove});
	                }
	                else
	                {
	                    methodInfo = target.GetType().GetMethod("Remove");
	                    System.Reflection.MethodInfo methodContains = target.GetType().GetMethod("Contains");
	                
	                    // The inner loop repeats Remove until Contains is false, so every
	                    // duplicate of each item is removed, not just the first.
	                    while(objects.MoveNext())
	                        while((bool)methodContains.Invoke(target, new Object[]{objects.Current}))
	                            methodInfo.Invoke(target, new Object[]{objects.Current});
	                }
	            }
	            catch (System.Exception throwable)
	            {
	                throw throwable;
	            }
	            
	            return true;
	        }
	        
	        /// <summary>
	        /// A helper  method that removes all items that are not in the especified collection
	        /// </summary>
	        /// <param name="c">A Collection to determine the items to keep</param>
	        /// <param name="target">A target Collection that will be updated to keep the mutual items in both Collections</param>
	        /// <returns>true</returns>
	        public static bool RetainAll(System.Collections.ICollection target, System.Collections.ICollection c)
	        {
	            // Enumerates a copy of target because items are removed from target inside the
	            // loop.
	            System.Collections.IEnumerator objects = (new System.Collections.ArrayList(target)).GetEnumerator();
	            
	            System.Collections.ArrayList itemsToKeep = new System.Collections.ArrayList(c);
	            
	            try
	            {
	                System.Reflection.MethodInfo methodInfo = target.GetType().GetMethod("retainAll");
	                
	                if (methodInfo != null)
	                {
	                    methodInfo.Invoke(target, new Object[]{c});
	                }
	                else
	                {
	                    methodInfo = target.GetType().GetMethod("Remove");
	                
	                    while(objects.MoveNext())
	                    {
	                        if (!itemsToKeep.Contains(objects.Current))
	                            methodInfo.Invoke(target, new Object[]{objects.Current});
	                    }
	                }
	            }
	            catch (System.Exception throwable)
	            {
	                throw throwable;
	            }
	            
	            return true;
	        }

	        /// <summary>
	        /// A helper method to convert the specified collection to an array of objects
	        /// </summary>
	        /// <param name="c">A Collection instance</param>
	        /// <returns>An array of objects</returns>
	        public static System.Object[] ToArray(System.Collections.ICollection c)
	        {
	            int index = 0;
	            System.Object[] objectsArray = new System.Object[c.Count];
	            System.Collections.IEnumerator e = c.GetEnumerator();
	            while(e.MoveNext()) objectsArray[index++] = e.Current;
	            return objectsArray;
	        }
	        /// <summary>
	        /// A helper method to convert the specified collection to an array of objects. if the array passed is large enough
	        /// to hold the collection, it will be filled as well.
	        /// </summary>
	        /// <param name="c">A Collection instance</param>
	        /// <returns>An array of objects</returns>
	        public static System.Object[] ToArray(System.Collections.ICollection c, System.Object[] objects)
	        {
	            int index = 0;
	            // The new array uses the element type of objects, so items not assignable to that
	            // type throw on store.
	            System.Type type = objects.GetType().GetElementType();
	            System.Object[] objectsArray = (System.Object[]) System.Array.CreateInstance(type, c.Count);
	            System.Collections.IEnumerator e = c.GetEnumerator();
	            while(e.MoveNext()) objectsArray[index++] = e.Current;
	            // The given array is filled only when it can hold all items; the returned array is
	            // always a new one of its element type.
	            if (objects.Length >= c.Count) 
	            {
	                 objectsArray.CopyTo(objects, 0);
	            }
	            return objectsArray;
	        }
	        
	        /// <summary>
	        /// A helper method to convert the specified collection to an array list
	        /// </summary>
	        /// <param name="c">A Collection instance</param>
	        /// <returns>An array list</returns>
	        public static System.Collections.ArrayList ToArrayList(System.Collections.ICollection c)
	        {
	            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
	            System.Collections.IEnumerator tempEnumerator = c.GetEnumerator();
	            while(tempEnumerator.MoveNext()) arrayList.Add(tempEnumerator.Current);
	            return arrayList;
	        }
	    }

	    /// <summary>
	    /// IList already declares Add returning int; this bool Add hides it for set semantics.
	    /// </summary>
	    public interface SetSupport: System.Collections.IList
	    {
	        bool Add(System.Object obj);
	        bool AddAll(System.Collections.ICollection c);
	    }
	}
