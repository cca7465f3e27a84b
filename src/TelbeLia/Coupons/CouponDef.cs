/*
 * Builds a registry of coupon kinds from attributes, so the user interface can list them and
 * create a coupon together with its editor control. A class carries one or more
 * CouponFactoryAttribute entries that name the coupon type, its CouponCtrl editor and a source for
 * the display text. The static CouponFactory constructor scans the assembly that holds Coupon,
 * works out each text, and stores a CouponFactoryItem keyed by the coupon type's full name.
 * Lookups by coupon instance use the same key.
 */
using System;
using System.Web;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using static TelbeLia.Utilities.ApplicationTexts;

namespace TelbeLia.Coupons
{
    [AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
    public class CouponFactoryAttribute : Attribute
    {
        public Type Coupon
        {
            get { return m_coupon; }
            set { m_coupon = value; }
        }

        public Type Editor
        {
            get { return m_editor; }
            set { m_editor = value; }
        }

        public Int32 ResourceStringId
        {
            get { return m_resourceStringId; }
            set { m_resourceStringId = value; }
        }

        public String Description
        {
            get { return m_description; }
            set { m_description = value; }
        }
        public CouponFactoryAttribute( Type coupon, Type editor, Int32 resourceStringId, String description )
        {
            // These checks run when reflection builds the attribute, which happens inside the
            // CouponFactory static constructor. A wrong type therefore surfaces as a
            // TypeInitializationException on the first use of CouponFactory.
            if ( !coupon.IsSubclassOf( typeof( Coupon ) ) )
            {
                throw new ArgumentException( "Wrong type of coupon\r\n" + coupon.ToString() );
            }

            Coupon = coupon;

            if ( !editor.IsSubclassOf( typeof( CouponCtrl ) ) )
            {
                throw new ArgumentException( "Wrong type of coupon ediotr\r\n" + editor.ToString() );
            }

            Editor = editor;
            ResourceStringId = resourceStringId;
            Description = description;
        }

        private Type m_coupon;
        private Type m_editor;
        private Int32 m_resourceStringId;
        private String m_description;
    }

    public class CouponFactoryItem
    {
        public Type Coupon
        {
            get { return m_coupon; }
            set { m_coupon = value; }
        }

        public Type Editor
        {
            get { return m_editor; }
            set { m_editor = value; }
        }

        public String Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor on the registered
        /// type.
        /// </summary>
        public Coupon CreateCoupon()
        {
            return (Coupon) Activator.CreateInstance( Coupon );
        }
        public CouponCtrl CreateCouponCtrl()
        {
            return (CouponCtrl) Activator.CreateInstance( Editor );
        }

        public CouponFactoryItem( Type coupon, Type editor, String text )
        {
            Coupon = coupon;
            Editor = editor;
            Text = text;
        }

        private Type m_coupon;
        private Type m_editor;
        private String m_text;
    }

    public class CouponFactory
    {

        private static Dictionary<String, CouponFactoryItem> m_factory;

        static CouponFactory()
        {
            m_factory = new Dictionary<String, CouponFactoryItem>();

            System.Reflection.Assembly coupons = System.Reflection.Assembly.GetAssembly( typeof( Coupon ) );
            // Only the assembly that contains Coupon is scanned, so coupon classes declared in
            // other assemblies are never registered.
            IEnumerable<Type> types = coupons.GetTypes().Where( type => type.GetCustomAttributes( typeof( CouponFactoryAttribute ), false ).Length > 0 );

            foreach ( Type type in types )
            {
                Object[] attrs = type.GetCustomAttributes( typeof( CouponFactoryAttribute ), false );
                foreach ( CouponFactoryAttribute attr in attrs )
                {

                    Type coupon = attr.Coupon;
                    Type editor = attr.Editor;

                    Int32 resourceStringId = attr.ResourceStringId;
                    String text = string.Empty;

                    // A resource id of -1 means the description is used directly; otherwise the
                    // text from Global.Text is used, unless it comes back null or empty.
                    if ( resourceStringId != -1 )
                    {
                        text = Global.Text( resourceStringId );
                        if ( string.IsNullOrEmpty( text ) )
                        {
                            text = attr.Description;
                        }
                    }
                    else
                    {
                        text = attr.Description;
                    }

                    // The key comes from attr.Coupon, not from the decorated class, and a second
                    // attribute naming the same coupon type overwrites the first.
                    m_factory[ coupon.ToString() ] = new
                        CouponFactoryItem( coupon, editor, text );
                }
            }
        }

        /// <summary>
        /// Returns a new array on each call, in the dictionary's order, without sorting.
        /// </summary>
        public static CouponFactoryItem[] Items
        {
            get { return m_factory.Values.ToArray(); }
        }

        private static CouponFactoryItem GetItem( String typeName )
        {
            CouponFactoryItem result = null;

            if ( m_factory.ContainsKey( typeName ) )
            {
                result = m_factory[ typeName ];
            }

            return result;
        }

        /// <summary>
        /// Returns null for a coupon whose type was not registered by any CouponFactoryAttribute.
        /// </summary>
        public static CouponFactoryItem GetItem( Coupon coupon )
        {
            return GetItem( coupon.GetType().ToString() );
        }
    }
}
