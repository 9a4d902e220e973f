// Stands in for behaviac's member access by name: the exported nodes read agent settings such as
// "SearchEnemyRange" through it, and Agent.SetVariable writes them.
using System.Reflection;

namespace behaviac
{
    public static class AgentMetaVisitor
    {
        private const BindingFlags FieldFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Through the registered property of that name, else the agent's field of that name.
        /// </summary>
        public static object GetProperty(Agent agent, string propertyName)
        {
            IProperty property = AgentMeta.FindProperty(propertyName);
            if (property != null)
            {
                return property.GetValueObject(agent);
            }
            return agent.GetType().GetField(propertyName, FieldFlags).GetValue(agent);
        }

        internal static void SetProperty(Agent agent, string propertyName, uint propertyId, object value)
        {
            IProperty property = AgentMeta.FindProperty(propertyId, propertyName);
            if (property != null)
            {
                property.SetValueObject(agent, value);
                return;
            }
            agent.GetType().GetField(propertyName, FieldFlags).SetValue(agent, value);
        }
    }
}
