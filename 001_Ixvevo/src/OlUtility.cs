using UnityEngine;
using System.Collections;

///<summary>
//
///	List 간 정보 복사 제공.
///
///<summary>

using System;			//	값 복사 등
using System.Reflection;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;


/// <summary> 
/// OlUtility 
/// </summary>

public class OlUtility
{
	//
	//
	public OlUtility() { }



	//
	//	자료 구조 복사 1: 복사할 자료 구조의 속성을 복제한다
	//
	//
	public static void		DeepCopy( object pSource, object pTarget )
	{
		if( null == pSource )
			return;

		if( null == pTarget )
			return;

		//
		Type			srcType			= pSource.GetType();
		Type			targetType		= pTarget.GetType();

		// 다른 것이면 무시
		if( srcType != targetType )
			return;


		//
		PropertyInfo[]	propInfo		= srcType.GetProperties( BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public );

		foreach( PropertyInfo prop in propInfo )
		{
			if( true == prop.CanWrite && 0 == prop.GetIndexParameters().Length )
			{
				//
				if( true == prop.PropertyType.IsValueType || true == prop.PropertyType.IsEnum || true == prop.PropertyType.Equals(typeof(System.String)))
					prop.SetValue( pTarget, prop.GetValue( pSource, null ), null );
				else
				{
					object objPropertyValue = prop.GetValue( pSource, null );

					if( objPropertyValue == null )
						prop.SetValue( pTarget, null, null );
					else
						prop.SetValue( pTarget, OlUtility.DeepClone( objPropertyValue ), null );
				}
			}
		}

		//
		_DeepCopyFields( srcType, pSource, pTarget );
	}

	// Copies each field deep, in the form DeepCopy and DeepClone copy their properties.
	private static void		_DeepCopyFields( Type pType, object pSource, object pTarget )
	{
		FieldInfo[]		fieldInfo		= pType.GetFields( BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public );

		foreach( FieldInfo field in fieldInfo )
		{
			if( true == field.FieldType.IsValueType || true == field.FieldType.IsEnum || true == field.FieldType.Equals(typeof(System.String)))
				field.SetValue( pTarget, field.GetValue( pSource ) );
			else
			{
				object objFieldValue = field.GetValue( pSource );

				if( objFieldValue == null )
					field.SetValue( pTarget, null );
				else
					field.SetValue( pTarget, OlUtility.DeepClone( objFieldValue ) );
			}
		}
	}

	// 깊은 복사가 필요한 객체를 복제한다.
	public static object		DeepClone( object pSource )
	{
		System.Type		pType = pSource.GetType();

		//	깊은 복사가 필요한 점
		object pTarget = null;

		if( true == pType.IsArray )
		{
			System.Array	pArray	= (System.Array)( (System.Array)pSource ).Clone();

			for( int i = 0; i < pArray.Length; ++i )
			{
				object objElementValue = pArray.GetValue( i );

				if( null != objElementValue && false == objElementValue.GetType().IsValueType && false == objElementValue.GetType().Equals(typeof(System.String)))
					pArray.SetValue( OlUtility.DeepClone( objElementValue ), i );
			}

			return pArray;
		}

		if( pType.BaseType == typeof( ScriptableObject ) )
			pTarget = ScriptableObject.CreateInstance( pType );
		else
			pTarget = System.Activator.CreateInstance( pType );


		PropertyInfo[]	propInfo		= pType.GetProperties( BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public );

		foreach( PropertyInfo prop in propInfo )
		{
			if( true == prop.CanWrite && 0 == prop.GetIndexParameters().Length )
			{
				//
				if( true == prop.PropertyType.IsValueType || true == prop.PropertyType.IsEnum || true == prop.PropertyType.Equals(typeof(System.String)))
					prop.SetValue( pTarget, prop.GetValue( pSource, null ), null );
				else
				{
					object objPropertyValue = prop.GetValue( pSource, null );

					if( objPropertyValue == null )
						prop.SetValue( pTarget, null, null );
					else
						prop.SetValue( pTarget, OlUtility.DeepClone( objPropertyValue ), null );
				}
			}
		}

		//
		_DeepCopyFields( pType, pSource, pTarget );

		return pTarget;
	}



	//
	//	자료 구조의 값을 비교해서 반환한다.
	//
	public static bool		DeepCompare( object original, object comparedToObject )
	{
		//	둘 다 널이면 값이 동일.
		if( null == original && null == comparedToObject )
			return true;


		//	어느 한쪽이 Null이면
		object nonEmptyObject = NonEmptyObjects( original, comparedToObject );


		//	유니티 Null핸들러 셋팅
		if( null != nonEmptyObject.GetType().BaseType && ( nonEmptyObject.GetType().BaseType ) == typeof( UnityEngine.Object ) )
		{
			UnityEngine.Object orig = (UnityEngine.Object)original;
			UnityEngine.Object comp = (UnityEngine.Object)comparedToObject;

			if( null == orig && null == comp )
				return true;

			if( orig != comp )
				return false;
		}
		else if( null != nonEmptyObject.GetType().BaseType && ( nonEmptyObject.GetType().BaseType ) == typeof( UnityEngine.Behaviour ) )
		{
			UnityEngine.Behaviour orig = (UnityEngine.Behaviour)original;
			UnityEngine.Behaviour comp = (UnityEngine.Behaviour)comparedToObject;

			if( null == orig && null == comp )
				return true;

			if( orig != comp )
				return false;
		}

		if( null == original && null != comparedToObject || null != original && null == comparedToObject )
			return false;

		//	형식이 다르면 false를 반환 한다.
		if( original.GetType() != comparedToObject.GetType() )
			return false;


		//	메서드 비교에 사용할 메서드
		MethodInfo[]	orig_methods		= original.GetType().GetMethods( BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public );
		MethodInfo[]	comp_methods		= comparedToObject.GetType().GetMethods( BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public );


		if( comp_methods.Length != orig_methods.Length )
			return false;
		
		//	속상 비교에 사용할 속성
		PropertyInfo[]	orig_properties		= original.GetType().GetProperties( BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public );
		PropertyInfo[]	comp_properties		= comparedToObject.GetType().GetProperties( BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public );


		if( comp_properties.Length != orig_properties.Length )
			return false;

		//	필드 비교에 사용할 필드
		FieldInfo[]		orig_fields			= original.GetType().GetFields(		BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public );
		FieldInfo[]		comp_fields			= comparedToObject.GetType().GetFields(		BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public );


		//
		if( comp_fields.Length != orig_fields.Length )
			return false;


		//
		if( typeof( System.Collections.IList ).IsAssignableFrom( original.GetType() ) )
		{
			System.Collections.IList orig_list = (System.Collections.IList)original;
			System.Collections.IList comp_list = (System.Collections.IList)comparedToObject;

			if( orig_list.Count != comp_list.Count )
				return false;


			bool is_equal = false;

			for( int i = 0; i < orig_list.Count; ++i )
			{
				//	둘 다 널이면?
				if( null == orig_list[ i ] && null == comp_list[ i ] )
					return false;

				//	어느 한 쪽이 널이면?
				if( null == orig_list[ i ] || null == comp_list[ i ] )
					return false;

				//	자식 필드가 다르면?
				is_equal = OlUtility.DeepCompare( orig_list[ i ], comp_list[ i ] );

				if( is_equal == false )
					return false;
			}
		}




		foreach( FieldInfo fInfo in orig_fields )
		{
			FieldInfo compared_field	= comparedToObject.GetType().GetField( fInfo.Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public );

			if( null == compared_field )
				return false;


			// 필드의 값을 얻는다. 
			object orig_value = original.GetType().InvokeMember(fInfo.Name, BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, original, null );
			object compared_value = comparedToObject.GetType().InvokeMember( compared_field.Name, BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, comparedToObject, null );

			if( null != orig_value && null != compared_value )
			{
				//	값 형변환이 다르면?
				if( orig_value.GetType() != compared_value.GetType() )
					return false;

				//	_version 필드는 값 비교에서 제외한다.
				//
				//	값의 값이 다르면?
				if( fInfo.Name != "_version" )
					if( ( orig_value.GetType().BaseType == typeof( System.ValueType ) || orig_value is string ) && false == orig_value.ToString().Equals( compared_value.ToString() ) )
						return false;


				//	자식 필드의 형식이 Array 인 경우..
				if( typeof( System.Collections.IList ).IsAssignableFrom( orig_value.GetType() ) )
				{
					System.Collections.IList orig_list = (System.Collections.IList)orig_value;
					System.Collections.IList comp_list = (System.Collections.IList)compared_value;

					if( orig_list.Count != comp_list.Count )
						return false;


					bool is_equal = false;

					for( int i = 0; i < orig_list.Count; ++i )
					{
						//	둘 다 널이면?
						if( null == orig_list[ i ] && null == comp_list[ i ] )
							return false;

						//	어느 한 쪽이 널이면?
						if( null == orig_list[ i ] || null == comp_list[ i ] )
							return false;

						//	자식 필드가 다르면?
						is_equal = OlUtility.DeepCompare( orig_list[ i ], comp_list[ i ] );

						if( is_equal == false )
							return false;
					}

					//
					continue;
				}
			}


			//	값이 모두 널이면, 무시하고 다음으로 넘어간다.
			if( null == orig_value && null == compared_value )
			{
				continue;
			}


			// ReferenceType의 경우 Object의 형식이 존재한다.
			object nonEmptyValue = NonEmptyObjects( orig_value, compared_value );


			// 데이터가 ReferenceType 인지 확인한다.
			if( null != nonEmptyValue.GetType().BaseType &&
				( ( ( nonEmptyValue.GetType().BaseType ) == typeof( UnityEngine.Object ) )
				|| ( ( nonEmptyValue.GetType().BaseType )== typeof( UnityEngine.Behaviour ) )
				|| ( ( nonEmptyValue.GetType().BaseType ) == typeof( System.Object ) )
				)
			)
			{
				//
				bool result = OlUtility.DeepCompare( orig_value, compared_value );

				if( false == result )
					return false;
			}
			
		}

		return true;
	}



	//
	//
	//	원본 오브젝트와 비교대상 오브젝트 둘 중 null이 아닌 오브젝트를 찾아 반환한다. 
	static object NonEmptyObjects( object original, object comparedObjectcoparedToObject )
	{
		return ( original != null ) ? original : comparedObjectcoparedToObject;
	}


	//
	//
	public static	void		ApplyPrefab( GameObject pPrefabToApply)
	{
	}


	//
	//
	//
	public static	bool		IsPrefab( GameObject pGameObjectToCheck )
	{
#if UNITY_EDITOR
		if( null == pGameObjectToCheck )
			return false;

		return UnityEditor.PrefabUtility.GetPrefabType( pGameObjectToCheck ) == UnityEditor.PrefabType.Prefab;
#else
		return false;
#endif
	}
}
