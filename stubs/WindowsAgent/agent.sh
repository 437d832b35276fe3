#!/bin/bash
# Stand-in for the Windows device agent (a device program): posts what the WebDavPortal server's agent API takes.
# Usage: agent.sh <base> <domain> <key> <deviceGuid> <step...>; steps token apikey svctoken heartbeat upload executed bitlocker dex telemetry.
# The answers are kept in $AGENT_DIR (default /tmp/agent) for the steps that follow. The heartbeat names the device
# $AGENT_NAME (default PC-1) and, where $AGENT_USER is set, that user as signed in on it, with its drive C: BitLocker-encrypted;
# the bitlocker step posts C:'s recovery key ($AGENT_BITLOCKER_KEY). The heartbeat asks for the IoT hub, to which the dex and
# telemetry steps send a message ($AGENT_DATA: by default an app crash, or a CPU and memory sample) dated $AGENT_DATE
# (default now): a line in the device's file of the hub stand-in's folder ($IOTHUB_STUB_DATA).
S=${AGENT_DIR:-/tmp/agent}; mkdir -p $S
B=$1; DOM=$2; KEY=$3; DEV=$4; shift 4
U=${AGENT_USER:+,\"UserName\":\"$AGENT_USER\",\"Guid\":\"$(echo -n "$AGENT_USER" | md5sum | sed -E 's/(.{8})(.{4})(.{4})(.{4})(.{12}).*/\1-\2-\3-\4-\5/')\"}
post() { curl -s -w ' [HTTP %{http_code}]\n' -X POST -H 'Content-Type: application/json' "$@"; }
for step in "$@"; do case $step in
 token) post $B/api/v2/Authentication/RequestUserToken -d "{\"Login\":\"$DOM\",\"Password\":\"$KEY\",\"DeviceGuid\":\"$DEV\"}" | tee $S/user.tok ;;
 apikey) UT=$(sed 's/.*"token":"\([^"]*\)".*/\1/I' $S/user.tok); post -H "Authorization: Bearer $UT" $B/api/v2/Device/GetApiKey | tee $S/apikey ;;
 svctoken) AK=$(sed 's/ \[HTTP.*//; s/^"//; s/"$//' $S/apikey); post $B/api/v2/Authentication/RequestApiKeyToken -d "{\"DeviceGuid\":\"$DEV\",\"ApiKey\":\"$AK\"}" | tee $S/svc.tok ;;
 heartbeat) ST=$(sed 's/.*"token":"\([^"]*\)".*/\1/I' $S/svc.tok); post -H "Authorization: Bearer $ST" $B/api/v2/Heartbeats/Heartbeat -d '{"DeviceName":"'${AGENT_NAME:-PC-1}'"'"$U"',"FirstHeartbeat":true,"NeedAzureIoT":true,"Info":{"SystemInfo":{"OS":{"Caption":"Windows 11 Pro"},"Antivirus":{"Status":"On"},"Software":{"Apps":[{"Name":"7-Zip","Version":"23.01"},{"Name":"Mozilla Firefox","Version":"121.0"}]},"DisksLogical":{"Disks":[{"DeviceId":"C:","Name":"C:","FileSystem":"NTFS","SizeGB":256,"FreeSpaceGB":100,"IsBitlockerEnabled":true}]}}}}' | tee $S/hb.out ;;
 upload) ST=$(sed 's/.*"token":"\([^"]*\)".*/\1/I' $S/svc.tok); post -H "Authorization: Bearer $ST" $B/api/v2/Device/BeginDiagnosticBundleUpload -d '{}'; post -H "Authorization: Bearer $ST" $B/api/v2/Device/CompleteDiagnosticBundleUpload -d '{}' ;;
 executed) ST=$(sed 's/.*"token":"\([^"]*\)".*/\1/I' $S/svc.tok); ID=$(grep -o '"id":[0-9]*' $S/hb.out | head -1 | cut -d: -f2); post -H "Authorization: Bearer $ST" "$B/api/v2/Heartbeats/CommandExecuted?commandId=$ID" ;;
 bitlocker) ST=$(sed 's/.*"token":"\([^"]*\)".*/\1/I' $S/svc.tok); post -H "Authorization: Bearer $ST" $B/api/v2/PasswordManager/SaveBitLockerRecoveryKey -d '[{"DriveLetter":"C:","KeyProtectorId":"{6A1C2F0E-5B7D-4E2A-9C3B-1D2E3F405162}","RecoveryPassword":"'${AGENT_BITLOCKER_KEY:-123456-234567-345678-456789-567890-678901-789012-890123}'"}]' ;;
 dex|telemetry) D=${AGENT_DATE:-$(date -u +%FT%TZ)}; X='{"Cpu":[{"Name":"_Total","PercentUssage":40}],"Memory":{"TotalMb":16384,"InUseMb":8192},"Drive":[],"Gpu":[],"DiskQueue":[],"Network":[]}'
  [ $step = dex ] && X='{"OccurredAt":"'$D'","Category":"AppCrash","Level":"Critical","ApplicationName":"outlook.exe","Summary":"Outlook stopped","Source":"Application"}'
  printf '%s\t{"type":"%s","date":"%s","data":%s}\n' "$(date -u +%FT%TZ)" $step "$D" "${AGENT_DATA:-$X}" >> "$IOTHUB_STUB_DATA/$DEV.log" ;;
esac; done
