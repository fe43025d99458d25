/*
 * Holds the property identifier table and looks its entries up by number or by name. The entries
 * are numbered in list order from 0, and an "n=" prefix restarts the count at n, so the numbers it
 * jumps over have no entry. ObjectProps turns its per-type number lists into entries through
 * GetProperty(int).
 */
namespace DrataVan
{
    /// <summary>The BACnet property identifiers; "[]" marks the array properties.</summary>
    public class BACnetProperties
    {
        /// <summary>
        /// List numbers each name one above the name before it, so inserting or removing a name
        /// shifts every later number up to the next "n=" prefix. For example, acked-transitions is
        /// 0 and notification-class is 17; "19=" then makes controlled-variable-reference 19, so no
        /// entry has 18. Further on, object-identifier is 75, object-name 77, object-type 79 and
        /// present-value 85. "priority-array[]" becomes the name "priority-array" with isArray set
        /// and the number 87. The later prefixes 52, 96, 102, 130, 139, 195, 202, 218, 226 and 342
        /// restart the count in the same way.
        /// </summary>
        public static ObjectPropertyType[] properties = ObjectPropertyType.List(
            "acked-transitions,ack-required,action[],action-text[],active-text,active-vt-sessions,alarm-value,alarm-values,all," +
            "all-writes-successful,apdu-segment-timeout,apdu-timeout,application-software-version,archive,bias," +
            "change-of-state-count,change-of-state-time,notification-class,19=controlled-variable-reference," +
            "controlled-variable-units,controlled-variable-value,cov-increment,date-list,daylight-savings-status,deadband," +
            "derivative-constant,derivative-constant-units,description,description-of-halt,device-address-binding,device-type," +
            "effective-period,elapsed-active-time,error-limit,event-enable,event-state,event-type,exception-schedule[]," +
            "fault-values,feedback-value,file-access-method,file-size,file-type,firmware-revision,high-limit,inactive-text," +
            "in-process,instance-of,integral-constant,integral-constant-units,52=limit-enable,list-of-group-members," +
            "list-of-object-property-references,list-of-session-keys,local-date,local-time,location,low-limit," +
            "manipulated-variable-reference,maximum-output,max-apdu-length-accepted,max-info-frames,max-master,max-pres-value," +
            "minimum-off-time,minimum-on-time,minimum-output,min-pres-value,model-name,modification-date,notify-type," +
            "number-of-apdu-retries,number-of-states,object-identifier,object-list[],object-name,object-property-reference," +
            "object-type,optional,out-of-service,output-units,event-parameters,polarity,present-value,priority," +
            "priority-array[],priority-for-writing,process-identifier,program-change,program-location,program-state," +
            "proportional-constant,proportional-constant-units,96=protocol-object-types-supported," +
            "protocol-services-supported,protocol-version,read-only,reason-for-halt,102=recipient-list,reliability," +
            "relinquish-default,required,resolution,segmentation-supported,setpoint,setpoint-reference,state-text[]," +
            "status-flags,system-status,time-delay,time-of-active-time-reset,time-of-state-count-reset," +
            "time-synchronization-recipients,units,update-interval,utc-offset,vendor-identifier,vendor-name," +
            "vt-classes-supported,weekly-schedule[],attempted-samples,average-value,buffer-size,client-cov-increment," +
            "cov-resubscription-interval,130=event-time-stamps[],log-buffer,log-device-object-property,enable,log-interval," +
            "maximum-value,minimum-value,notification-threshold,139=protocol-revision,records-since-notification," +
            "record-count,start-time,stop-time,stop-when-full,total-record-count,valid-samples,window-interval," +
            "window-samples,maximum-value-timestamp,minimum-value-timestamp,variance-value,active-cov-subscriptions," +
            "backup-failure-timeout,configuration-files[],database-revision,direct-reading,last-restore-time," +
            "maintenance-required,member-of,mode,operation-expected,setting,silenced,tracking-value,zone-members," +
            "life-safety-alarm-values,max-segments-accepted,profile-name,auto-slave-discovery," +
            "manual-slave-address-binding,slave-address-binding,slave-proxy-enable,last-notify-record,schedule-default," +
            "accepted-modes,adjust-value,count,count-before-change,count-change-time,cov-period,input-reference," +
            "limit-monitoring-interval,logging-object,logging-record,prescale,pulse-rate,scale,scale-factor,update-time," +
            "value-before-change,value-set,value-change-time,align-intervals,195=interval-offset,last-restart-reason," +
            "logging-type,202=restart-notification-recipients,time-of-device-restart,time-synchronization-interval,trigger," +
            "utc-time-synchronization-recipients,node-subtype,node-type,structured-object-list[]," +
            "subordinate-annotations[],subordinate-list[],actual-shed-level,duty-window,expected-shed-level," +
            "full-duty-baseline,218=requested-shed-level,shed-duration,shed-level-descriptions[],shed-levels[]," +
            "state-description,226=door-alarm-state,door-extended-pulse-time,door-members,door-open-too-long-time," +
            "door-pulse-time,door-status,door-unlock-delay-time,lock-status,masked-alarm-values,secured-status," +
            "342=bit-mask,bit-text[],is-utc,group-members[],group-member-names[],member-status-flags,requested-update-interval," +
            "covu-period,covu-recipients,event-message-texts[]");

        /// <summary>
        /// Array.Find gives the first entry in list order that has this number, and null for a
        /// number with no entry, such as 18, 51, 95 or 101.
        /// </summary>
        public static ObjectPropertyType GetProperty(int type) { return ObjectPropertyType.Find(properties, type); }

        /// <summary>
        /// The name must be given without "[]", because List strips that suffix; case is ignored,
        /// so "Present-Value" finds entry 85.
        /// </summary>
        public static ObjectPropertyType GetProperty(string name) { return ObjectPropertyType.Find(properties, name); }
    }
}
