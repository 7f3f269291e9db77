/*
 * Adapts a CategoryItem to the IEntityItem and IOwnerEntity interfaces by forwarding each entity
 * property to the wrapped item, so category nodes can be handled where entity items are expected.
 * The wrapper keeps nothing but the item reference, and the owner and user type setters write
 * straight through to it. The contact-style members (email, address, social profiles, website)
 * exist on the type, but every get and set on them throws NotSupportedException.
 */
using System;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.Client.Search.Main
{
	public class CategoryItemWrapper : IEntityItem, IOwnerEntity 
    {
        /// <summary>
        /// The single wrapped item, which every delegating member reads through; a wrapper built
        /// with null throws on the first such access.
        /// </summary>
        private readonly CategoryItem _categoryItem;

        public CategoryItem CategoryItem
        {
            get { return _categoryItem; }
        }

        public CategoryItemWrapper( CategoryItem item )
        {
            _categoryItem = item;
        }

        /// <summary>
        /// The text form is the category's FullPathWithoutAllCategories rather than its Name.
        /// </summary>
        public override string ToString()
        {
            return CategoryItem.FullPathWithoutAllCategories;
        }

        #region IEntityItem 成员

        public EntityType EntityType
        {
            get
            {
                return CategoryItem.EntityType;
            }
        }

        public Guid Id
        {
            get
            {
                return CategoryItem.Id;
            }
        }

        public Entity Entity
        {
            get
            {
                return CategoryItem.Entity;
            }
        }

        public string Name
        {
            get
            {
                return CategoryItem.Name;
            }
        }

        public Guid SystemId
        {
            get
            {
                return CategoryItem.SystemId;
            }
        }

        public bool IfSystem
        {
            get
            {
                return CategoryItem.IfSystem;
            }
        }

        public bool IfDisabled
        {
            get
            {
                return CategoryItem.IfDisabled;
            }
        }

        /// <summary>
        /// The setter writes to the wrapped item, and nothing is stored on the wrapper itself.
        /// </summary>
        public Guid OwnerId
        {
            get
            {
                return CategoryItem.OwnerId;
            }
            set
            {
                CategoryItem.OwnerId = value;
            }
        }

        /// <summary>
        /// As with OwnerId, the value lives only on the wrapped item.
        /// </summary>
        public UserType UserType
        {
            get
            {
                return CategoryItem.UserType;
            }
            set
            {
                CategoryItem.UserType = value;
            }
        }

        /// <summary>
        /// Clones the wrapped item through ItemTreeNode.Clone and casts that copy to IEntityItem,
        /// so the result is a copy of the category item itself and not a new CategoryItemWrapper.
        /// </summary>
        public IEntityItem Clone()
        {
            return (IEntityItem)( (ItemTreeNode)CategoryItem ).Clone();
        }

        #endregion

        #region IContactItem 成员
        /// <summary>
        /// Every get and set in this region throws NotSupportedException, so code that may receive
        /// a category must not read or write these contact fields on it.
        /// </summary>
        public String EmailAddress
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        public PostAddress PostAddress
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        public String Skype
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        public String Facebook
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        public String Twitter
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        public String LinkedIn
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        public String Website
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        #endregion
    }
}
