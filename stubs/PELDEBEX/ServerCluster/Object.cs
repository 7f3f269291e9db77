// Stand-in for the maker's server library: entities, items, addresses and categories
// (PELDEBEX.ServerCluster.Object / .Property) and the client's entity item contracts
// (PELDEBEX.Client.Framework.Business).
using System;
using System.Collections.Generic;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.Client.Framework.Business
{
    /// <summary>Member names match ResultType's, which the screens parse by name.</summary>
    public enum EntityType
    {
        Undefined,
        Contact,
        Company,
        Project,
        Supplier,
        Account,
        Category,
        CompanyContact,
        Group,
        User
    }

    /// <summary>Member names match ResultType's, which the screens parse by name.</summary>
    public enum ItemType
    {
        Undefined,
        Appointment,
        Note,
        Email,
        Document,
        Task,
        Phone,
        Scan,
        Employee,
        Opportunity,
        Roster,
        Quote,
        Invoice,
        Waybill,
        Ticket,
        SMS,
        User,
        Map,
        Search
    }

    public interface IOwnerEntity
    {
        Guid OwnerId { get; set; }
        UserType UserType { get; set; }
    }

    public interface IContactItem
    {
        string EmailAddress { get; set; }
        PostAddress PostAddress { get; set; }
        string Skype { get; set; }
        string Facebook { get; set; }
        string Twitter { get; set; }
        string LinkedIn { get; set; }
        string Website { get; set; }
    }

    public interface IEntityItem : IContactItem
    {
        EntityType EntityType { get; }
        Guid Id { get; }
        ServerCluster.Object.Entity Entity { get; }
        string Name { get; }
        Guid SystemId { get; }
        bool IfSystem { get; }
        bool IfDisabled { get; }
        IEntityItem Clone();
    }

    /// <summary>A reference to an entity: its type and id.</summary>
    [Serializable]
    public class EntityBase
    {
        public EntityType EntityType { get; set; }
        public Guid Id { get; set; }

        public EntityBase()
        {
        }

        public EntityBase(EntityType entityType, Guid id)
        {
            EntityType = entityType;
            Id = id;
        }
    }

    /// <summary>A contact, company, project or other entity as the client caches it.</summary>
    [Serializable]
    public class EntityItem : IEntityItem, IOwnerEntity
    {
        public EntityType EntityType { get; set; }
        public Guid Id { get; set; }
        public ServerCluster.Object.Entity Entity => new ServerCluster.Object.Entity(EntityType, Id);
        public string Name { get; set; }
        public Guid SystemId { get; set; }
        public bool IfSystem { get; set; }
        public bool IfDisabled { get; set; }
        public Guid OwnerId { get; set; }
        public UserType UserType { get; set; }
        public string EmailAddress { get; set; }
        public PostAddress PostAddress { get; set; } = new PostAddress();
        public string Skype { get; set; }
        public string Facebook { get; set; }
        public string Twitter { get; set; }
        public string LinkedIn { get; set; }
        public string Website { get; set; }

        public virtual IEntityItem Clone()
        {
            EntityItem clone = (EntityItem)MemberwiseClone();
            clone.PostAddress = PostAddress?.Clone();
            return clone;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    [Serializable]
    public class ContactItem : EntityItem
    {
        public ContactItem()
        {
            EntityType = EntityType.Contact;
        }
    }

    /// <summary>A category in the category tree.</summary>
    [Serializable]
    public class CategoryItem : ItemTreeNode, IEntityItem
    {
        public EntityType EntityType => EntityType.Category;
        public ServerCluster.Object.Entity Entity => new ServerCluster.Object.Entity(EntityType.Category, Id);
        public Guid SystemId { get; set; }
        public bool IfSystem { get; set; }
        public bool IfDisabled { get; set; }
        public Guid OwnerId { get; set; }
        public UserType UserType { get; set; }
        public string FullPathWithoutAllCategories { get; set; }
        public string EmailAddress { get; set; }
        public PostAddress PostAddress { get; set; }
        public string Skype { get; set; }
        public string Facebook { get; set; }
        public string Twitter { get; set; }
        public string LinkedIn { get; set; }
        public string Website { get; set; }

        IEntityItem IEntityItem.Clone()
        {
            return (IEntityItem)Clone();
        }
    }
}

namespace PELDEBEX.ServerCluster.Object
{
    [Serializable]
    public class Entity : EntityBase
    {
        public Entity()
        {
        }

        public Entity(EntityType entityType, Guid id) : base(entityType, id)
        {
        }

        public Entity Clone()
        {
            return new Entity(EntityType, Id);
        }
    }

    public class Item
    {
        public ItemType ItemType { get; set; }
        public Guid ItemId { get; set; }

        public Item(ItemType itemType, Guid itemId)
        {
            ItemType = itemType;
            ItemId = itemId;
        }
    }

    [Serializable]
    public class PostAddress
    {
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostCode { get; set; }
        public string Country { get; set; }

        public PostAddress Clone()
        {
            return (PostAddress)MemberwiseClone();
        }

        /// <summary>The non-blank parts joined by commas; blank when the address is empty.</summary>
        public override string ToString()
        {
            List<string> parts = new List<string>();
            foreach (string part in new[] { Street, City, State, PostCode, Country })
            {
                if (!string.IsNullOrWhiteSpace(part))
                {
                    parts.Add(part.Trim());
                }
            }
            return string.Join(", ", parts);
        }
    }
}

namespace PELDEBEX.ServerCluster.Property
{
    public enum UserType
    {
        User,
        Group,
        System
    }

    [Serializable]
    public class ItemTreeNode : ICloneable
    {
        public Guid Id { get; set; }
        public string Name { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
