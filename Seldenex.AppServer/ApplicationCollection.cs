using System;
using System.Collections;

using Seldenex.AppServer;
namespace  Seldenex.AppServer
{
    /// <summary>
    /// A collection that stores <see cref='Seldenex.AppServer.ApplicationBase'/> objects.
    /// </summary>
    [Serializable()]
    public class ApplicationCollection : CollectionBase {
        
        /// <summary>
        /// Initializes a new instance of <see cref='Seldenex.AppServer.ApplicationCollection'/>.
        /// </summary>
        public ApplicationCollection() 
        {}
        
        /// <summary>
        /// Initializes a new instance of <see cref='Seldenex.AppServer.ApplicationCollection'/> based on another <see cref='Seldenex.AppServer.ApplicationCollection'/>.
        /// </summary>
        /// <param name='value'>
        /// A <see cref='Seldenex.AppServer.ApplicationCollection'/> from which the contents are copied
        /// </param>
        public ApplicationCollection(ApplicationCollection value) 
        {
            // Copies references element by element through Add. A null argument throws
            // NullReferenceException at value.Count.
            this.AddRange(value);
        }
        
        /// <summary>
        /// Initializes a new instance of <see cref='Seldenex.AppServer.ApplicationCollection'/> containing any array of <see cref='Seldenex.AppServer.ApplicationBase'/> objects.
        /// </summary>
        /// <param name='value'>
        /// A array of <see cref='Seldenex.AppServer.ApplicationBase'/> objects with which to intialize the collection
        /// </param>
        public ApplicationCollection(ApplicationBase[] value) 
        {
            // A null array throws NullReferenceException at value.Length. A null element makes Add
            // throw and leaves the earlier elements added.
            this.AddRange(value);
        }
        
        /// <summary>
        /// Represents the entry at the specified index of the <see cref='Seldenex.AppServer.ApplicationBase'/>.
        /// </summary>
        /// <param name='index'>The zero-based index of the entry to locate in the collection.</param>
        /// <value>The entry at the specified index of the collection.</value>
        /// <exception cref='System.ArgumentOutOfRangeException'><paramref name='index'/> is outside the valid range of indexes for the collection.</exception>
        public Seldenex.AppServer.ApplicationBase this[int index] 
        {
            get 
            {
                // CollectionBase's IList members accept any object, so this cast relies on
                // everything stored being an ApplicationBase.
                return ((Seldenex.AppServer.ApplicationBase)(List[index]));
            }
            set 
            {
                // Setting through List runs CollectionBase's validation, which rejects null with
                // ArgumentNullException.
                List[index] = value;
            }
        }

        /// <summary>
        /// Finds the first application whose Name matches ignoring case by a linear scan; for
        /// example "Admin" finds "admin". Returns null when none matches, and a null AppName throws
        /// NullReferenceException.
        /// </summary>
        public Seldenex.AppServer.ApplicationBase this[string AppName] 
        {
            get 
            {
				// InnerList skips the CollectionBase hooks. Entries are not null because every
				// write shown here goes through List, which rejects null.
				foreach( ApplicationBase app in this.InnerList )
				{
					// ToLower uses the current culture and allocates two strings per comparison.
					// An application whose Name is null throws here.
					if( app.Name.ToLower() == AppName.ToLower() )
						return app;
				}
				return null;
            }
        }
        
        /// <summary>
        /// Adds a <see cref='Seldenex.AppServer.ApplicationBase'/> with the specified value to the 
        /// <see cref='Seldenex.AppServer.ApplicationBase'/>.
        /// </summary>
        /// <param name='value'>The value to add.</param>
        /// <returns>The index at which the new element was inserted.</returns>
        /// <seealso cref='Seldenex.AppServer.ApplicationCollection.AddRange'/>
        public int Add(Seldenex.AppServer.ApplicationBase value) 
        {
            // Duplicates are not checked, so the same application can be added twice and the name
            // lookup returns the earlier one.
            return List.Add(value);
        }
        
        /// <summary>
        /// Copies the elements of an array to the end of the <see cref='Seldenex.AppServer.ApplicationBase'/>.
        /// </summary>
        /// <param name='value'>
        /// An array of type <see cref='Seldenex.AppServer.ApplicationBase'/> containing the objects to add to the collection.
        /// </param>
        /// <returns>
        /// None.
        /// </returns>
        /// <seealso cref='Seldenex.AppServer.ApplicationCollection.Add'/>
        public void AddRange(Seldenex.AppServer.ApplicationBase[] value) 
        {
            // Adds one at a time, so a failure partway leaves the earlier elements in the
            // collection.
            for (int i = 0; (i < value.Length); i = (i + 1)) 
            {
                this.Add(value[i]);
            }
        }
        
        /// <summary>
        /// Adds the contents of another <see cref='Seldenex.AppServer.ApplicationCollection'/> to the end of the collection.
        /// </summary>
        /// <param name='value'>
        /// A <see cref='Seldenex.AppServer.ApplicationCollection'/> containing the objects to add to the collection.
        /// </param>
        /// <returns>
        /// None.
        /// </returns>
        /// <seealso cref='Seldenex.AppServer.ApplicationCollection.Add'/>
        public void AddRange(ApplicationCollection value) 
        {
            // value must not be this collection: Count is re-read on every pass and grows with
            // each Add, so the loop would not end.
            for (int i = 0; (i < value.Count); i = (i + 1)) 
            {
                this.Add(value[i]);
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether the 
        /// <see cref='Seldenex.AppServer.ApplicationBase'/> contains the specified <see cref='Seldenex.AppServer.ApplicationBase'/>.
        /// </summary>
        /// <param name='value'>The <see cref='Seldenex.AppServer.ApplicationBase'/> to locate.</param>
        /// <returns>
        /// <see langword='true'/> if the <see cref='Seldenex.AppServer.ApplicationBase'/> contains the specified 
        /// value; otherwise, <see langword='false'/>.
        /// </returns>
        /// <seealso cref='Seldenex.AppServer.ApplicationCollection.IndexOf'/>
        public bool Contains(Seldenex.AppServer.ApplicationBase value) 
        {
            // Contains, IndexOf and Remove compare with Equals, not by Name.
            return List.Contains(value);
        }
        
        /// <summary>
        /// Copies the <see cref='Seldenex.AppServer.ApplicationBase'/> values to a one-dimensional <see cref='System.Array'/> instance at the 
        /// specified index.
        /// </summary>
        /// <param name='array'><para>The one-dimensional <see cref='System.Array'/> that is the destination of the values copied from 
        ///  <see cref='Seldenex.AppServer.ApplicationBase'/> .</para></param>
        /// <param name='index'>The index in <paramref name='array'/> where copying begins.</param>
        /// <returns>
        /// None.
        /// </returns>
        /// <exception cref='System.ArgumentException'><para><paramref name='array'/> is multidimensional.</para> <para>-or-</para> <para>The number of elements in the <see cref='Seldenex.AppServer.ApplicationBase'/> is greater than the available space between <paramref name='index'/> and the end of <paramref name='array'/>.</para></exception>
        /// <exception cref='System.ArgumentNullException'><paramref name='array'/> is <see langword='null'/>. </exception>
        /// <exception cref='System.ArgumentOutOfRangeException'><paramref name='index'/> is less than <paramref name='array'/>'s lowbound. </exception>
        /// <seealso cref='System.Array'/>
        public void CopyTo(Seldenex.AppServer.ApplicationBase[] array, int index) 
        {
            // Copies references only, so the array and the collection share the same applications.
            List.CopyTo(array, index);
        }
        
        /// <summary>
        /// Returns the index of a <see cref='Seldenex.AppServer.ApplicationBase'/> in 
        /// the <see cref='Seldenex.AppServer.ApplicationBase'/> .
        /// </summary>
        /// <param name='value'>The <see cref='Seldenex.AppServer.ApplicationBase'/> to locate.</param>
        /// <returns>
        /// The index of the <see cref='Seldenex.AppServer.ApplicationBase'/> of <paramref name='value'/> in the 
        /// <see cref='Seldenex.AppServer.ApplicationBase'/>, if found; otherwise, -1.
        /// </returns>
        /// <seealso cref='Seldenex.AppServer.ApplicationCollection.Contains'/>
        public int IndexOf(Seldenex.AppServer.ApplicationBase value) 
        {
            return List.IndexOf(value);
        }
        
        /// <summary>
        /// Inserts a <see cref='Seldenex.AppServer.ApplicationBase'/> into the <see cref='Seldenex.AppServer.ApplicationBase'/> at the specified index.
        /// </summary>
        /// <param name='index'>The zero-based index where <paramref name='value'/> should be inserted.</param>
        /// <param name='value'>The <see cref='Seldenex.AppServer.ApplicationBase'/> to insert.</param>
        /// <returns><para>None.</para></returns>
        /// <seealso cref='Seldenex.AppServer.ApplicationCollection.Add'/>
        public void Insert(int index, Seldenex.AppServer.ApplicationBase value) 
        {
            // index may equal Count to append. Larger or negative values throw
            // ArgumentOutOfRangeException.
            List.Insert(index, value);
        }
        
        /// <summary>
        /// Returns an enumerator that can iterate through the <see cref='Seldenex.AppServer.ApplicationBase'/>.
        /// </summary>
        /// <returns><para>None.</para></returns>
        /// <seealso cref='System.Collections.IEnumerator'/>
        public new ApplicationBaseEnumerator GetEnumerator() 
        {
            // Hiding the base GetEnumerator lets foreach on this type yield ApplicationBase
            // without casts. Through IEnumerable the base enumerator is used instead.
            return new ApplicationBaseEnumerator(this);
        }
        
        /// <summary>
        /// Removes a specific <see cref='Seldenex.AppServer.ApplicationBase'/> from the <see cref='Seldenex.AppServer.ApplicationBase'/> .
        /// </summary>
        /// <param name='value'>The <see cref='Seldenex.AppServer.ApplicationBase'/> to remove from the <see cref='Seldenex.AppServer.ApplicationBase'/> .</param>
        /// <returns><para>None.</para></returns>
        /// <exception cref='System.ArgumentException'><paramref name='value'/>  is not found in the Collection. </exception>
        public void Remove(Seldenex.AppServer.ApplicationBase value) 
        {
            List.Remove(value);
        }
        
        /// <summary>
        /// Enumerator that can iterate through a ApplicationCollection.
        /// </summary>
        /// <see cref='System.Collections.IEnumerator'/>
        /// <see cref='ApplicationCollection'/>
        public class ApplicationBaseEnumerator : System.Collections.IEnumerator 
        {
            
            /// <summary>
            /// Adding or removing entries while enumerating makes MoveNext throw
            /// InvalidOperationException, as the underlying list enumerator does.
            /// </summary>
            private System.Collections.IEnumerator baseEnumerator;
            
            private System.Collections.IEnumerable temp;
            
            /// <summary>
            /// Initializes a new instance of the <see cref='Seldenex.AppServer.ApplicationCollection+ApplicationBaseEnumerator'/> class.
            /// </summary>
            /// <param name='mappings'>The <see cref='Seldenex.AppServer.ApplicationCollection'/> to enumerate.</param>
            public ApplicationBaseEnumerator(ApplicationCollection mappings) 
            {
                // The cast to IEnumerable reaches CollectionBase's GetEnumerator, not the hiding
                // one above, which would create another ApplicationBaseEnumerator and recurse
                // without end.
                this.temp = ((System.Collections.IEnumerable)(mappings));
                this.baseEnumerator = temp.GetEnumerator();
            }
            
            /// <summary>
            /// Gets the current <see cref='Seldenex.AppServer.ApplicationBase'/> in the <see cref='Seldenex.AppServer.ApplicationCollection'/>.
            /// </summary>
            /// <returns>
            /// The current <see cref='Seldenex.AppServer.ApplicationBase'/> in the <see cref='Seldenex.AppServer.ApplicationCollection'/>.
            /// </returns>
            public Seldenex.AppServer.ApplicationBase Current 
            {
                get 
                {
                    // Before the first MoveNext, or after MoveNext has returned false, reading
                    // Current throws InvalidOperationException.
                    return ((Seldenex.AppServer.ApplicationBase)(this.baseEnumerator.Current));
                }
            }
            
            object System.Collections.IEnumerator.Current 
            {
                get 
                {
                    return this.baseEnumerator.Current;
                }
            }
            
            /// <summary>
            /// Advances the enumerator to the next <see cref='Seldenex.AppServer.ApplicationBase'/> of the <see cref='Seldenex.AppServer.ApplicationCollection'/>.
            /// </summary>
            /// <returns>
            /// <see langword='true'/> if the enumerator was successfully advanced to the next element; 
            /// <see langword='false'/> if the enumerator has passed the end of the collection.
            /// </returns>
            public bool MoveNext() 
            {
                return this.baseEnumerator.MoveNext();
            }
            
            /// <summary>
            /// The explicit interface members forward to the same base enumerator, so typed and
            /// untyped callers see identical behavior.
            /// </summary>
            bool System.Collections.IEnumerator.MoveNext() 
            {
                return this.baseEnumerator.MoveNext();
            }
            
            /// <summary>
            /// Sets the enumerator to its initial position, which is before the first element in the collection.
            /// </summary>
            public void Reset() 
            {
                this.baseEnumerator.Reset();
            }
            
            void System.Collections.IEnumerator.Reset() 
            {
                this.baseEnumerator.Reset();
            }
        }
    }
}
